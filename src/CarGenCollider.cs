using UnityEngine;
using System;

public class CarGenCollider : MonoBehaviour {

    // assign this via the inspector
    public Transform CarParent;
    public string CarGenTag;

    void Start() 
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // if hit object has the car generation tag spawn a random prefab
        if (other.tag == CarGenTag)
        {
            
            // here we do the randomizing of prefabs .. determining which one
            // to actually spawn
            int laneNum = Convert.ToInt32(other.name.Substring(4,1))-1; 

            GameObject tryPrefab = CarPool.Instance.TryGetCar(laneNum);

            if (tryPrefab != null)
            {
              Transform car = PathologicalGames.PoolManager.Pools["CarPool"].Spawn(tryPrefab);
              // Parenting to the trigger first places the car at the trigger's spot, then it is
              // moved under CarParent.
              car.parent = other.transform;
              car.localPosition = new Vector3(0f, 0f, 0f);
              car.parent = CarParent;
            }
        }
    }

}
