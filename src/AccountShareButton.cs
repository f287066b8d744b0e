using UnityEngine;

public class AccountShareButton : MonoBehaviour {
    
    //私有变量
    private AudioSource audioPlayer;

    //点击分享按钮
    public void AccountShareButtonClick(){
        // Clip index 0 is the shared button-click sound; it plays only when MyClass.soundEnable is
        // set.
        MyClass.AudioPlay(audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);
        AndroidSDK.airShare();
    }

	// Use this for initialization
	void Start () {
        //初始化私有变量
        audioPlayer = GameObject.Find("AudioPlayer0").GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
