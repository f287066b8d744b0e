using UnityEngine;
using UnityEngine.UI;
/**
 * UI Controller for all the menu page interactions and the button logic
*/
public class UIController : MonoBehaviour {
    public static UIController Instance;
    // current menu page count, for mouse handling
    public int currentMenuPage;
    // a ref to audio player object
    AudioSource audioPlayer;

    void Awake() {
        Application.targetFrameRate = 60;
        // Only the last UIController to wake is kept in Instance.
        Instance = this;
        Input.multiTouchEnabled = false;
        // set the game state to load
        MyClass.gameState = GameState.Load;
        // load the reward unlock state
        for (int i = 0; i < MyClass.rewardCount; i++) {
            // Rewards never saved default to 0, and only the first rewardCount slots are read.
            MyClass.rewardUnlockState[i] = PlayerPrefs.GetInt("rewardUnlockState" + i, 0);
        }
        // tutor the user the first time playing
        MyClass.firstPlay = PlayerPrefs.GetInt("firstPlay", 1);
        // load sound
        int soundEnableInt = PlayerPrefs.GetInt("soundEnable", 1);
        // Any saved value other than 1 turns sound off, so sound stays on unless turned off.
        MyClass.soundEnable = soundEnableInt == 1;
    }

    void Start() {
        // Needs an object named AudioPlayer0 with an AudioSource in the scene, or this call
        // throws.
        audioPlayer = GameObject.Find("AudioPlayer0").GetComponent<AudioSource>();
        MyClass.AudioPlay(audioPlayer, MyClass.AudioClipResources[14], MyClass.soundEnable);
    }

    // Update is called once per frame
    void Update() {

    }

    void OnDisable() {
        // save sound
        int soundEnableInt = MyClass.soundEnable ? 1 : 0;
        // Saved here on disable, so a sound change made after this menu is disabled is not
        // written.
        PlayerPrefs.SetInt("soundEnable", soundEnableInt);
    }
}
