/*
 * Shifts its transform along world x by Speed on each MoveObject call.
 */
using UnityEngine;

public class ParallaxObject : MonoBehaviour
{
    public float Speed;

    public void MoveObject()
    {
        transform.position = transform.position + new Vector3(Speed, 0, 0);
    }
}
