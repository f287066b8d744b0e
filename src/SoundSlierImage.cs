/*
 * Sound toggle: a click flips MyClass.soundEnable and mirrors it into the animator's SoundEnable
 * bool, which Start also sets from the saved value.
 */
using UnityEngine;

public class SoundSlierImage : MonoBehaviour
{
	private Animator selfAnim;
	private AudioSource audioPlayer;

	// Use this for initialization
	void Start ()
	{
		selfAnim = GetComponent<Animator>();
		
		selfAnim.SetBool ("SoundEnable", MyClass.soundEnable);
		
		audioPlayer = GameObject.Find ("AudioPlayer0").GetComponent <AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SoundSlierImageClick ()
	{
		// The click sound plays before the toggle, so it is heard only when turning sound off.
		MyClass.AudioPlay (audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

		MyClass.soundEnable = !MyClass.soundEnable;
		
		selfAnim.SetBool ("SoundEnable", MyClass.soundEnable);
	}
}
