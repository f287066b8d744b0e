/*
 * Return-to-menu button: a click plays the first sound clip and starts the shared fade, then 0.5 s
 * later resets the tutorial step and loads the Menu scene.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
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
	
	public void MenuButtonClick ()
	{
		MyClass.AudioPlay (audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

		fadeInOutAnim.SetTrigger ("FadeIn");
		// The 0.5 s delay lets the fade play before the scene changes.
		Invoke ("ReturnToMenu", 0.5f);
	}
	
	public void ReturnToMenu ()
	{
		MyClass.currentTutorialStep = 0;
		
		Application.LoadLevel ("Menu");
	}
}
