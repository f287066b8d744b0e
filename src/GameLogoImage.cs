using UnityEngine;

public class GameLogoImage : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Only the height is forced to 4; x and z keep their scene values, so the logo stays where
		// it was placed horizontally.
		Vector3 tempPosition = transform.position;
		
		tempPosition.y = 4f;
		
		transform.position = tempPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
