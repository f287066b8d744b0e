/*
 * Moves itself to y = 1.8 on start, and on click plays the first sound clip and calls
 * AndroidSDK.openRateView.
 */
using UnityEngine;

public class RateButton : MonoBehaviour
{
	private AudioSource audioPlayer;
	
	// Use this for initialization
	void Start ()
	{
		Vector3 tempPosition = transform.position;
		
		tempPosition.y = 1.8f;
		
		transform.position = tempPosition;

		audioPlayer = GameObject.Find ("AudioPlayer0").GetComponent <AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void RateButtonClick ()
	{
		MyClass.AudioPlay (audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

		AndroidSDK.openRateView ();
	}
}
