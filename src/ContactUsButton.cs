using UnityEngine;

public class ContactUsButton : MonoBehaviour {
    
    //私有变量
    private AudioSource audioPlayer;

    //点击联系我们按钮
    public void ContactUsButtonClick(){
        // Plays the shared click sound before the mail client opens.
        MyClass.AudioPlay(audioPlayer, MyClass.AudioClipResources[0], MyClass.soundEnable);
        // The e-mail compose step is handled entirely by the Android plugin.
        AndroidSDK.SendEmail();
    }

	// Use this for initialization
	void Start () {
        // The y position is forced to -2.1 whatever the scene places, and x and z are kept.
        Vector3 tempPosition = transform.position;
        tempPosition.y = -2.1f;
        transform.position = tempPosition;
        //初始化私有变量
        audioPlayer = GameObject.Find("AudioPlayer0").GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update () {
	
	}

}
