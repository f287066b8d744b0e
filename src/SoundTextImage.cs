using UnityEngine;

public class SoundTextImage : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Vector3 tempPosition = transform.position;
		
		// Only the height is set; x and z come from the scene.
		tempPosition.y = 0.45f;
		
		transform.position = tempPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
