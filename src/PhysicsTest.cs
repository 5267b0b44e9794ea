/*
 * Moves its object 0.01 local units along z every frame.
 */
using UnityEngine;

public class PhysicsTest : MonoBehaviour
{
    private void Update()
    {
        transform.localPosition += new Vector3(0, 0, 0.01f);
    }
}
