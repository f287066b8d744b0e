using UnityEngine;

public class RewardBackground : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void FixedUpdate ()
	{
		// Turns 90 degrees per second no matter what the physics step is.
		transform.Rotate (Vector3.forward * 90 * Time.fixedDeltaTime);
	}
}
