/*
 * Every savePeriod seconds, writes shared MyClass progress to PlayerPrefs. That covers one
 * rewardUnlockState key per reward (suffixed 0, 1, ...), the best score, the auto-save flag, the
 * daily play counters and today's date.
 */
using UnityEngine;

public class RegularSave : MonoBehaviour
{
	public float savePeriod;
	
	private float saveTimer;
	
	// Use this for initialization
	void Start ()
	{
		saveTimer = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		int i;
		saveTimer += Time.deltaTime;
		
		if (saveTimer >= savePeriod) {
			// The timer resets to 0 instead of subtracting the period, so any time beyond the
			// period is dropped.
			saveTimer = 0f;
			
			for (i = 0; i < MyClass.rewardCount; i++) {
				PlayerPrefs.SetInt ("rewardUnlockState" + i, MyClass.rewardUnlockState [i]);
			}
			
			PlayerPrefs.SetInt ("bestScore", MyClass.bestScore);
			
			PlayerPrefs.SetInt ("autoSaveEnable", MyClass.autoSaveEnable);
			
			PlayerPrefs.SetInt ("playedNumerToday", MyClass.playedNumerToday);
			
			PlayerPrefs.SetInt ("popRateEnableToday", MyClass.popRateEnableToday);
			
			// The date saved is today's, not MyClass.lastPlay*, so each save marks today as the
			// last play day.
			PlayerPrefs.SetInt ("lastPlayYear", System.DateTime.Today.Year);
			PlayerPrefs.SetInt ("lastPlayMonth", System.DateTime.Today.Month);
			PlayerPrefs.SetInt ("lastPlayDay", System.DateTime.Today.Day);
		}
	}
}
