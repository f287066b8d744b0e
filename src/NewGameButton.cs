/*
 * Pulsing new-game button: a click plays the click sound and starts the fade, then loads the Game
 * scene 0.5 s later.
 */
using UnityEngine;

public class NewGameButton : MonoBehaviour
{
	private Animator fadeInOutAnim;
	private AudioSource audioPlayer;
	
	private float timer;

	// Use this for initialization
	void Start ()
	{
		fadeInOutAnim = GameObject.Find ("FadeInOut").GetComponent <Animator>();
		audioPlayer = GameObject.Find ("AudioPlayer0").GetComponent <AudioSource>();
		
		timer = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		timer += Time.deltaTime;
		
		// The scale pulses between 0.95 and 1.1. PingPong(0.1 * timer, 0.15) climbs from 0 to 0.15
		// over 1.5 s and then falls back.
		transform.localScale = (0.95f + Mathf.PingPong (0.1f * timer, 0.15f)) * Vector3.one;
	}
	
		public void NewGameButtonClick ()
	{
		MyClass.AudioPlay (audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

		fadeInOutAnim.SetTrigger ("FadeIn");
		Invoke ("StartNewGame", 0.5f);
	}
	
	public void StartNewGame ()
	{
		Application.LoadLevel ("Game");
	}
}
