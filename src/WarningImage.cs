using UnityEngine;

public class WarningImage : MonoBehaviour {

    private bool heartBeating;
    private bool dangerousState;
    private AudioSource selfAudio;

    // Use this for initialization
    void Start() {
        heartBeating = false;
        dangerousState = false;
        selfAudio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update() {
        // near defeat, start the warning
        if (GameController.Instance.currentBallNumer >= MyClass.maxAllowedBallNumer - 3 && GameController.Instance.currentBallNumer < MyClass.maxAllowedBallNumer) {
            dangerousState = true; // start the heart beating animation & audio
        } else {
            dangerousState = false; // stop the warning
        }

        // start heart beating for the first time
        if (!heartBeating && dangerousState) {
            // play the audio
            if (MyClass.soundEnable) {
                selfAudio.Play();
            }
            heartBeating = true;
        }

        // stop heartbeating for the first time
        if (heartBeating && !dangerousState) {
            // stop the audio
            selfAudio.Stop();
            heartBeating = false;
        }
    }
}
