/*
 * Casts a ray from Camera.main through the mouse position and reports the first collider hit, as
 * its GameObject or its hit point, or null when nothing is hit.
 */
using UnityEngine;

public static class PhysicsExt
{
    public static GameObject Raycast()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            return hit.collider.gameObject;
        } else {
            return null;
        }
    }
    
    public static Vector3? RaycastPoint()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            return hit.point;
        } else {
            return null;
        }
    }
}
