/*
 * Moves itself to y = -0.9 on start, and on click plays the first sound clip and calls
 * AndroidSDK.airShare.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour
{
	private AudioSource audioPlayer;

	// Use this for initialization
	void Start ()
	{
		Vector3 tempPosition = transform.position;
		
		tempPosition.y = -0.9f;
		
		transform.position = tempPosition;

		audioPlayer = GameObject.Find ("AudioPlayer0").GetComponent <AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void ShareButtonClick ()
	{
		MyClass.AudioPlay (audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

		AndroidSDK.airShare ();
	}
}
