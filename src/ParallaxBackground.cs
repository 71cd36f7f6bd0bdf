/*
 * Moves every ParallaxObject once per frame and wraps any object that passes RightEdge's x back to
 * LeftEdge's x, keeping its y and z; the background object survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
    public Transform LeftEdge;
    public Transform RightEdge;
    public List<ParallaxObject> Objects;

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Update()
    {
        for (int i = 0; i < Objects.Count; ++i)
        {
            Objects[i].MoveObject();
            if (Objects[i].transform.position.x > RightEdge.position.x)
            {
                ResetObjectPosition(Objects[i].transform);
            }
        }
    }

    private void ResetObjectPosition(Transform obj)
    {
        obj.position = new Vector3(LeftEdge.position.x, obj.position.y, obj.position.z);
    }
}
