/*
 * Extension overloads that copy any Unity object with Object.Instantiate, optionally placing and
 * renaming the copy; the overloads chain into the two Instantiate calls.
 */
using UnityEngine;
using System;


public static class ObjectExt
{
    /// <summary>
    /// Keeps the original's position and rotation, whereas the name-only overload places the copy
    /// at Vector3.zero with identity rotation.
    /// </summary>
    public static T Clone<T>(this T self) where T : UnityEngine.Object
    {
        return UnityEngine.Object.Instantiate(self) as T;
    }
    public static T Clone<T>(this T self, Vector3 position) where T : UnityEngine.Object
    {
        return self.Clone(position, Quaternion.identity);
    }
    public static T Clone<T>(this T self, Vector3 position, Quaternion rotation) where T : UnityEngine.Object
    {
        return UnityEngine.Object.Instantiate(self, position, rotation) as T;
    }

    public static T Clone<T>(this T self, string name) where T : UnityEngine.Object
    {
        T cloned = self.Clone(Vector3.zero, Quaternion.identity);
        // Replaces the name Unity gives the copy, which ends in (Clone).
        cloned.name = name;
        return cloned;
    }
    public static T Clone<T>(this T self, string name, Vector3 position) where T : UnityEngine.Object
    {
        T cloned = self.Clone(position, Quaternion.identity);
        cloned.name = name;
        return cloned;
    }
    public static T Clone<T>(this T self, string name, Vector3 position, Quaternion rotation) where T : UnityEngine.Object
    {
        T cloned = self.Clone(position, rotation);
        cloned.name = name;
        return cloned;
    }
}
