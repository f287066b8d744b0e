/*
 * Moves itself to y = -3.3 on start, and on click plays the first sound clip and calls
 * AndroidSDK.moreGame.
 */
using UnityEngine;

public class MoreGameButton : MonoBehaviour
{
	private AudioSource audioPlayer;

	// Use this for initialization
	void Start ()
	{
		Vector3 tempPosition = transform.position;
		
		tempPosition.y = -3.3f;
		
		transform.position = tempPosition;

		audioPlayer = GameObject.Find ("AudioPlayer0").GetComponent <AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void MoreGameButtonClick ()
	{
		MyClass.AudioPlay (audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

		AndroidSDK.moreGame ();
	}
}
