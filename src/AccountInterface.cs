using UnityEngine;

public class AccountInterface : MonoBehaviour {
    private int tempInt = 0;

    // Use this for initialization
    void Start () {
        // Draws 0..99, so values 0-39 show a Chartboost interstitial (40%), 40-79 a Vungle video
        // (40%), and 80-99 show no ad (20%).
        tempInt = Random.Range (0, 100);
        if (tempInt < 40) {
            AndroidSDK.showChartboostInterstitial();
        } else if (tempInt < 80) {
            AndroidSDK.vungleVideoAD();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
