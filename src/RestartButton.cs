/*
 * Restart button: reloads the Game scene right away after a finished game, but asks for
 * confirmation while a game is in progress.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour
{
	public GameObject reconfirmInterface;
	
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
	
	public void RestartButtonClick ()
	{
		MyClass.AudioPlay (audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

		// After Defeat or Win it fades and reloads after 0.5 s. While Playing it only shows
		// reconfirmInterface. In any other state the click only plays the sound.
		if (MyClass.gameState == GameState.Defeat || MyClass.gameState == GameState.Win) {
			fadeInOutAnim.SetTrigger ("FadeIn");
			Invoke ("PlayAgain", 0.5f);
		} else if (MyClass.gameState == GameState.Playing) {
			reconfirmInterface.SetActive (true);
		}
	}
	
	public void PlayAgain ()
	{
		MyClass.autoSaveEnable = 0;
		Application.LoadLevel ("Game");
	}
}
