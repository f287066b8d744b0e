/*
 * While a mouse button is held during play, shows a pointer sprite turned toward the candidate
 * position nearest the cursor, and hides it otherwise.
 */
using UnityEngine;

public class IndicatePointer : MonoBehaviour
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
		int i;
		float minDistance = 100f;
		float currentDistance = 0f;
		int indexNumber = 0;
		
		if ((Input.GetMouseButton(0) || Input.GetMouseButton(1)) && MyClass.gameState == GameState.Playing) {
			currentMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			currentMousePosition.z = 0;
			// Only presses within 3.5 world units of the origin count. minDistance starts at 100,
			// so with no candidates index 0 is used.
			if (currentMousePosition.magnitude <= 3.5) {
				selfSpriteRenderer.enabled = true;
				for (i = 0; i < GameController.Instance.currentBallNumer; i++) {
					currentDistance = Vector3.Distance (currentMousePosition, GameController.Instance.candidatePosition [i]);
					if (currentDistance < minDistance) {
						minDistance = currentDistance;
						indexNumber = i;
					}
				}
				// The z rotation is that candidate's angle plus 90 degrees.
				transform.eulerAngles = Vector3.forward * (GameController.Instance.candidateAngle [indexNumber] + 90f);
			} else {
				selfSpriteRenderer.enabled = false;
			}
		} else {
			selfSpriteRenderer.enabled = false;
		}
	}
}
