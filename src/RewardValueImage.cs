/*
 * Shows one reward slot's sprite, chosen from RewardSpriteResources at 2 * selfIndex plus the
 * unlock state, with child 0 active only when unlocked. In the Load state it reads
 * rewardUnlockState. When enabled during play it reads originalRewardUnlockState, and
 * UnlockSelfReward later switches it to the current state.
 */
using UnityEngine;

public class RewardValueImage : MonoBehaviour
{
	public int selfIndex;
	
	public GameObject unlockParticle;

	// Use this for initialization
	void Start ()
	{
		if (MyClass.gameState == GameState.Load) {
			// Example: selfIndex 2 with state 1 picks sprite 5, and with state 0 picks sprite 4.
			GetComponent <UnityEngine.UI.Image>().sprite = MyClass.RewardSpriteResources [2 * selfIndex + MyClass.rewardUnlockState [selfIndex]];
			if (MyClass.rewardUnlockState [selfIndex] == 1) {
				transform.GetChild (0).gameObject.SetActive (true);
			} else {
				transform.GetChild (0).gameObject.SetActive (false);
			}
		}
	}
	
	void OnEnable ()
	{
		if (MyClass.gameState == GameState.Playing) {
			// During play the slot first shows originalRewardUnlockState. The value in
			// rewardUnlockState appears only once RefreshSprite runs.
			GetComponent <UnityEngine.UI.Image>().sprite = MyClass.RewardSpriteResources [2 * selfIndex + MyClass.originalRewardUnlockState [selfIndex]];
			if (MyClass.originalRewardUnlockState [selfIndex] == 1) {
				transform.GetChild (0).gameObject.SetActive (true);
			} else {
				transform.GetChild (0).gameObject.SetActive (false);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	//unlock delay 0.5f second;
	public void UnlockSelfReward ()
	{
		Instantiate (unlockParticle, 
		             transform.position + Vector3.back * 0.5f,
		             Quaternion.identity);
		
		// The sprite swap waits 0.5 s after the particle spawns.
		Invoke ("RefreshSprite", 0.5f);
	}
	
	public void RefreshSprite ()
	{
		GetComponent <UnityEngine.UI.Image>().sprite = MyClass.RewardSpriteResources [2 * selfIndex + MyClass.rewardUnlockState [selfIndex]];
		// Child 0 is switched on regardless of state, unlike in Start and OnEnable.
		transform.GetChild (0).gameObject.SetActive (true);
	}
}
