/*
 * Returns terrain pieces with the matching tag to the Terrain pool when they enter this trigger.
 */
using UnityEngine;
using PathologicalGames;

public class TerrainRemoveCollider : MonoBehaviour {

	public string TerrainGenTag;

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == TerrainGenTag)
		{
			PoolManager.Pools["Terrain"].Despawn(other.transform);
		}
	}
}
