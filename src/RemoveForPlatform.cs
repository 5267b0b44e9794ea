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
        // The object is destroyed only when the game runs on the platform set.
        if ((RemoveOnPlatform == PlatformTypes.Android && Application.platform == RuntimePlatform.Android)
            || (RemoveOnPlatform == PlatformTypes.IOS && Application.platform == RuntimePlatform.IPhonePlayer))
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
