/*
 * Removes road pieces that reach this trigger: the strip named InitialRoadStripName is destroyed
 * outright, and any other road piece is despawned back to the pool.
 */
using UnityEngine;

public class RoadRemoveCollider : MonoBehaviour {
    public string RoadGenTag;
    public string InitialRoadStripName;

	// Use this for initialization
	void Start () {
	}
		

    void OnTriggerEnter(Collider other){
        if (other.tag == RoadGenTag) {
            if (other.gameObject.name == InitialRoadStripName) Destroy(other.gameObject);
            else
            {
                PathologicalGames.PoolManager.Pools["RoadPool"].Despawn(other.transform);
            }
        }
    }
}
