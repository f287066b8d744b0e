/*
 * Plays a timed chain of reward unlocks on this object's child slots, stepping
 * GameController.Instance.rewardUnlockIndex up until it reaches unlockEndIndex - 1. Each step
 * unlocks the child at the current index, sometimes after a rotating particle at the previous
 * child, and then UnlockDetect either advances and repeats or fades the menu out.
 */
using UnityEngine;

public class GameRewardMenu : MonoBehaviour
{
	public GameObject rewardMenu1;
	public GameObject unlockRotateParticle;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void UnlockReward ()
	{
		// Index 0 and index rewardCount - 1 skip the particle, unlock at once and check again
		// after 1.5 s. Other indexes unlock after 1 s and check after 2.5 s.
		if (GameController.Instance.rewardUnlockIndex == 0 || GameController.Instance.rewardUnlockIndex == MyClass.rewardCount - 1) {
			UnlockCurrentReward ();
			Invoke ("UnlockDetect", 1.5f);
		} else {
			CreatRotateParticle ();
			Invoke ("UnlockCurrentReward", 1f);
			Invoke ("UnlockDetect", 2.5f);
		}
	}
	
	public void CreatRotateParticle ()
	{
		// The particle is spawned at child rewardUnlockIndex - 1, which is why index 0 must skip
		// this path.
		Instantiate (unlockRotateParticle, 
		             transform.GetChild (GameController.Instance.rewardUnlockIndex - 1).transform.position + Vector3.back * 0.5f,
		             Quaternion.identity);
	}
	
	public void UnlockCurrentReward ()
	{
		transform.GetChild (GameController.Instance.rewardUnlockIndex).GetComponent <RewardValueImage> ().UnlockSelfReward ();
	}
	
	public void UnlockDetect ()
	{
		if (GameController.Instance.rewardUnlockIndex < GameController.Instance.unlockEndIndex - 1) {
			GameController.Instance.rewardUnlockIndex++;
			UnlockReward ();
		} else {
			Invoke ("RewardMenuDisappear", 1.5f);
		}
	}
	
	public void RewardMenuDisappear ()
	{
		GetComponent <Animator> ().SetTrigger ("FadeIn");
	}
	
	/// <summary>
	/// Hides both this menu and rewardMenu1.
	/// </summary>
	public void RewardMenuEnd ()
	{
		gameObject.SetActive (false);
		rewardMenu1.SetActive (false);
	}
}
