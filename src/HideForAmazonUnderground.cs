/*
 * Keeps its game object active at start unless the IsAmazonUnderground flag is true.
 */
using UnityEngine;

public class HideForAmazonUnderground : MonoBehaviour {

    private bool IsAmazonUnderground;

    void Awake()
    {
    }

	void Start () 
	{
		gameObject.SetActive(!IsAmazonUnderground);
	}
}
