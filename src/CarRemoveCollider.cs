using UnityEngine;

public class CarRemoveCollider : MonoBehaviour {

    // assign this via the inspector
    public string CarGenTag;

    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        // if hit object is car .. despawn it
        if (other.tag == CarGenTag)
        {
            // Despawn and count decrease go together to keep CarPool's car count in step with live
            // cars.
            PathologicalGames.PoolManager.Pools["CarPool"].Despawn(other.transform);
            CarPool.Instance.DecreaseCarCount();
        }
    }
}
