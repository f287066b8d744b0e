using UnityEngine;

//加载菜单场景

public class AudioPlayer : MonoBehaviour {
	// Use this for initialization
	void Start () {
        // Keeps this object and its AudioSource alive across scene loads, so later scenes can find
        // "AudioPlayer0" by name.
        DontDestroyOnLoad(gameObject);
        // This scene only boots the persistent audio object, then hands over straight to the menu.
        Application.LoadLevel("Menu");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
