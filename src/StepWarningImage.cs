using UnityEngine;

public class StepWarningImage : MonoBehaviour
{
	public int targetBallNumer;

	private UnityEngine.UI.Image selfImage;
	// Use this for initialization
	void Start ()
	{
		selfImage = GetComponent<UnityEngine.UI.Image>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Shows only when the ball count exactly equals targetBallNumer.
		if (GameController.Instance.currentBallNumer == targetBallNumer) {
			selfImage.enabled = true;
		} else {
			selfImage.enabled = false;
		}
	}
}
