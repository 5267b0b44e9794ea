using UnityEngine;

public class RemoveForPlatform : MonoBehaviour
{
    public enum PlatformTypes
    {
        Android,
        IOS
    }

    public PlatformTypes RemoveOnPlatform;

    void Start()
    {
        // Only the Android setting destroys the object. IOS leaves it in place.
        if (RemoveOnPlatform == PlatformTypes.Android)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
