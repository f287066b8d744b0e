using UnityEngine;

public class RewardTitle : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		Vector3 tempPosition = transform.position;
		
		// Only the height is set; x and z come from the scene.
		tempPosition.y = 5f;
		
		transform.position = tempPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
