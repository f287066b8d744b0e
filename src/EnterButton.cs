/*
 * Plays a click sound and triggers the FadeInOut animator, then 0.5 seconds later loads either the
 * next tutorial scene or the game scene.
 */
using UnityEngine;

public class EnterButton : MonoBehaviour {
    //私有变量
    private Animator fadeInOutAnim;

    private AudioSource audioPlayer;

    //触发游戏场景的语音、动作
    public void EnterButtonClick() {

        MyClass.AudioPlay(audioPlayer, MyClass.AudioClipResources[9], MyClass.soundEnable);

        //场景渐隐
        fadeInOutAnim.SetTrigger("FadeIn");
        // Invoke finds the method by its name string, so renaming TutorialChangeSence stops the
        // scene change without a compile error.
        Invoke("TutorialChangeSence", 0.5f);

    }
    

    //加载新的游戏场景
    public void TutorialChangeSence(){

        //加载相应的主场景
        if (MyClass.currentTutorialStep < MyClass.totalTutorialStep - 1) {

            // The step is static on MyClass, so it survives scene loads. With totalTutorialStep 3,
            // clicks move the step 0 to 1 to 2, and the click at step 2 resets it to 0 and loads
            // Game.
            MyClass.currentTutorialStep++;
            Application.LoadLevel("Tutorail");

        } else {

            MyClass.currentTutorialStep = 0;
            Application.LoadLevel("Game");

        }

    }

	// Use this for initialization
	void Start () {
        //初始化私有变量
        fadeInOutAnim = GameObject.Find("FadeInOut").GetComponent<Animator>();
        audioPlayer = GameObject.Find("AudioPlayer0").GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update () {
	
	}
}
