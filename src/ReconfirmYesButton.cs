/*
 * Confirm button of the restart prompt: a click plays the click sound and fades out, then 0.5 s
 * later reloads the Game scene.
 */
using UnityEngine;

public class ReconfirmYesButton : MonoBehaviour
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
	
	public void ReconfirmYesButtonClick ()
	{
		MyClass.AudioPlay (audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

		fadeInOutAnim.SetTrigger ("FadeIn");
		Invoke ("PlayAgain", 0.5f);
	}
	
	public void PlayAgain ()
	{
		// autoSaveEnable is set to 0 before reloading, and RegularSave later writes that value to
		// PlayerPrefs.
		MyClass.autoSaveEnable = 0;
		Application.LoadLevel ("Game");
	}
}
