/*
 * Shows a pointer sprite only while a mouse button is held within 3.5 units of the ring centre,
 * turning it to the controller's marked candidate slot plus 90 degrees.
 */
using UnityEngine;

public class TutorialIndicatePointer : MonoBehaviour 
{
	private Vector3 currentMousePosition;
	private SpriteRenderer selfSpriteRenderer;
	
	// Use this for initialization
	void Start () 
	{
		selfSpriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
		{
			currentMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Zeroing z makes magnitude a planar distance from the centre.
			currentMousePosition.z = 0;
			
			if (currentMousePosition.magnitude <= 3.5f)
			{
				selfSpriteRenderer.enabled = true;
				
				transform.eulerAngles = Vector3.forward*
					(TutorialController.Instance.candidateAngle[TutorialController.Instance.tutorialSpriteIndex] + 90);
			}
			else
			{
				selfSpriteRenderer.enabled = false;
			}
		}
		else
		{
			selfSpriteRenderer.enabled = false;
		}
	}
}
