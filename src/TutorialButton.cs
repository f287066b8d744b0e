using UnityEngine;

public class TutorialButton : MonoBehaviour {

    // The scene anim to load next scene
    private Animator fadeInOutAnim;
    private AudioSource audioPlayer;


    // Use this for initialization
    void Start () {
        // Initialize position.
        Vector3 tempPosition = transform.position;
        // The button starts at y = 3 whatever the scene position.
        tempPosition.y = 3;
        transform.position = tempPosition;
        
        // Target the fade animator.
        fadeInOutAnim = GameObject.Find("FadeInOut").GetComponent<Animator>();
        // Audio control.
        audioPlayer = GameObject.Find("AudioPlayer0").GetComponent<AudioSource>();

    }
    	
	// Update is called once per frame
	void Update () {

    }


    // Normal Tutorial button.
    public void TutorialButtonClick() {
        // Play click sound.
        MyClass.AudioPlay(audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);

        // Fade out the screen.
        fadeInOutAnim.SetTrigger("FadeIn");
        // Delay loading the tutorial scene.
        Invoke("StartTutorial", 0.5f);
	}


    // Start Tutorial
    public void StartTutorial() {
        // The tutorial always restarts from step 0.
        MyClass.currentTutorialStep = 0;
        Application.LoadLevel("Tutorail");
    }
};
