using UnityEngine;

public class RoadGenCollider : MonoBehaviour {

    // assign this via the inspector
    public Transform RoadPrefab;
    public string RoadGenTag;
    public float RoadLength;
    public TerrainGen TerrainGenerator;

    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {

        // if hit object has the road generation tag spawn a new road
        if (other.tag == RoadGenTag)
        {
            Transform newRoad = PathologicalGames.PoolManager.Pools["RoadPool"].Spawn(RoadPrefab);

            newRoad.transform.parent = Game.Instance.MovingRoad;
            // The new piece sits one RoadLength ahead of the trigger piece, in MovingRoad's local
            // space.
            newRoad.transform.localPosition = other.transform.localPosition + new Vector3(0f, 0f, RoadLength);

            TerrainGenerator.CreateNextTerrain(newRoad.transform);
        } 
    }
}
