/*
 * Supplies pooled terrain pieces for both sides of a road segment. Start groups the editor-set
 * prefabs by TerrainType. Each CreateNextTerrain call spawns one prefab from each side's queue out
 * of the "Terrain" pool under the given parent, and first refills both queues with a new batch if
 * the left one is empty. A batch uses a single type, chosen from FirstTerrainTypes the first time
 * and afterwards from the other types that have prefabs.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;

public class TerrainGen : MonoBehaviour
{
    public enum TerrainType
    {
        Rocks,
        Countyside,
        City
    }
	
    [Serializable]
    public class TerrainBlock
    {
        public TerrainType Type;

        public GameObject TerrainPrefab;
    }

    private string terrainPoolName = "Terrain";

    public string RoadGenTag;

    public float TerrainLength;

    public Queue<GameObject> TerrainQueueLeft;

    public Queue<GameObject> TerrainQueueRight;

    public int MinTerrainBlockLength;

    public int MaxTerrainBlockLength;

    public TerrainBlock[] TerrainBlockPrefabs;
	
    public int TerrainOffsetLeft;
	
    public int TerrainOffsetRight;

    private Dictionary<TerrainType, List<GameObject>> IndexedTerrains;

    void Start()
    {
        TerrainQueueLeft = new Queue<GameObject>();
        TerrainQueueRight = new Queue<GameObject>();

        // Every enum value gets a list, even an empty one, so later lookups by type never miss.
        // Empty lists are filtered out when a type is chosen.
        IndexedTerrains = new Dictionary<TerrainType, List<GameObject>>();
        foreach (TerrainType terrainType in Enum.GetValues(typeof(TerrainType)))
        {
            IndexedTerrains.Add(terrainType, new List<GameObject>());
            foreach (TerrainBlock terrainBlock in TerrainBlockPrefabs.Where(t => t.Type == terrainType))
            {
                IndexedTerrains[terrainType].Add(terrainBlock.TerrainPrefab);
            }
        }     
    }

    private bool shownFirstTerrain;

    /// <summary>
    /// The terrains to be shown as first terrains in the first terrain block. Set in the editor
    /// </summary>
    public TerrainType[] FirstTerrainTypes;

    private TerrainType lastTerrain;

    public void CreateNextTerrain(Transform terrainParent)
    {
        // Both queues receive the same number of items in each batch, so checking the left one
        // keeps the right one filled too.
        if (TerrainQueueLeft.Count < 1) GenerateTerrain();

        //create terrain blocks
        Transform terrainLeft = PoolManager.Pools[terrainPoolName].Spawn(TerrainQueueLeft.Dequeue());
        Transform terrainRight = PoolManager.Pools[terrainPoolName].Spawn(TerrainQueueRight.Dequeue());

        terrainLeft.parent = terrainParent;
        terrainLeft.localPosition = new Vector3(TerrainOffsetLeft, 0f, 0f);
       
        // A pooled instance can come back mirrored from an earlier right-side use, so the left
        // piece's scale is forced positive.
        terrainLeft.localScale = new Vector3(Mathf.Abs(terrainLeft.localScale.x),
                                           Mathf.Abs(terrainLeft.localScale.y),
                                           Mathf.Abs(terrainLeft.localScale.z));

        terrainRight.parent = terrainParent;
        terrainRight.localPosition = new Vector3(TerrainOffsetRight, 0f, 0f);
        
        // A negative X scale mirrors the right piece, so one prefab can line either side of the
        // road.
        terrainRight.localScale = new Vector3(Mathf.Abs(terrainRight.localScale.x) * -1,
                                              terrainRight.localScale.y,
                                              terrainRight.localScale.z);
    }

    private void GenerateTerrain()
    {
        TerrainType terrainType;
    
        if (!shownFirstTerrain)
        {
            terrainType = FirstTerrainTypes[UnityEngine.Random.Range(0, FirstTerrainTypes.Length)];
        }
        else
        {
            List<TerrainType> terrainTypes = Enum.GetValues(typeof(TerrainType)).OfType<TerrainType>().ToList();
            // Excluding the previous type forces a change each batch, the first batch's type included.
            terrainTypes.Remove(lastTerrain); //remove last so culture change
            terrainTypes.RemoveAll(t => IndexedTerrains[t].Count == 0);
            
            terrainType = terrainTypes[UnityEngine.Random.Range(0, terrainTypes.Count)];
        }

        lastTerrain = terrainType;
        shownFirstTerrain = true;

        // Random.Range with ints excludes the maximum, so Min 3 and Max 6 give batches of 3, 4 or
        // 5 blocks.
        int numTerrainBlocksToGenerate = UnityEngine.Random.Range(MinTerrainBlockLength, MaxTerrainBlockLength);
        for (int i = 0; i < numTerrainBlocksToGenerate; i++)
        {
            // Left and right pick from the same type's list independently, so the sides match in
            // type but not always in prefab.
            TerrainQueueLeft.Enqueue(IndexedTerrains[terrainType][UnityEngine.Random.Range(0, IndexedTerrains[terrainType].Count)]);
            TerrainQueueRight.Enqueue(IndexedTerrains[terrainType][UnityEngine.Random.Range(0, IndexedTerrains[terrainType].Count)]);
        }
    }
}
