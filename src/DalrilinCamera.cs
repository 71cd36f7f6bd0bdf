using UnityEngine;

public class DalrilinCamera : MonoBehaviour
{
    static bool isMainFound;
    public static Camera main { get; private set; }

    void Awake()
    {
        // A camera whose root name contains "Dalrilin" wins over any camera found earlier; later
        // such cameras are destroyed.
        if (this.transform.root.name.Contains("Dalrilin")) {
            if (isMainFound) {
                if (Debug.isDebugBuild) {
                    Debug.LogWarning("More than one Dalrilin Main Camera found. Using the first enabled.");
                }   
                Destroy(this.gameObject);
            } else {
                if (main != null) {
                    Destroy(main.gameObject);
                }
                main = this.camera;
                isMainFound = true;
            }

        } else if (main == null) {
            main = this.camera;

        } else {
            Destroy(this.gameObject);
        }
    }
}
