/*
 * Stores booleans in PlayerPrefs as the int 1 or 0.
 */
using UnityEngine;

public static class PlayerPrefsProxy
{
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static bool GetBool(string key)
    {
        // Any stored value other than 1, and a missing key (GetInt returns 0), reads as false.
        return PlayerPrefs.GetInt(key) == 1;
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        if (PlayerPrefs.HasKey(key))
            return GetBool(key);

        return defaultValue;
    }
}
