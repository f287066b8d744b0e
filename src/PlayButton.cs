/*
 * Play button: a click plays the click sound and fades out, then 0.5 s later loads either the
 * tutorial or the Game scene.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour
{
	private Animator fadeInOutAnim;
	private AudioSource audioPlayer;

	// Use this for initialization
	void Start ()
	{
		fadeInOutAnim = GameObject.Find ("FadeInOut").GetComponent <Animator>();
		audioPlayer = GameObject.Find ("AudioPlayer0").GetComponent <AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void PlayButtonClick ()
	{
		MyClass.AudioPlay (audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

		fadeInOutAnim.SetTrigger ("FadeIn");
		Invoke ("StartGame", 0.5f);
	}
	
	public void StartGame ()
	{
		// When firstPlay is 1 the player goes to the scene named "Tutorail"; otherwise to Game.
		if (MyClass.firstPlay == 1) {
			Application.LoadLevel ("Tutorail");
		} else {
			Application.LoadLevel ("Game");
		}
	}
}
