/*
 * Snaps a three-page scroll bar to the stops 0.25, 0.5 and 0.75 after each drag, and stores the
 * page reached in UIController.Instance.currentMenuPage. On press it records the bar value and
 * time. On release it computes the drag speed and chooses a target stop from the release position
 * and that speed. Each frame after that it moves the bar toward the target until it arrives.
 */
using UnityEngine;

public class ScrollArea : MonoBehaviour
{
	private float scrollBarValueDown;
	private float gameTimeDown;
	
	private float scrollBarValueUp;
	private float gameTimeUp;
	
	private float scrollBarChangeSpeed;
	
	private float scrollBarAdjustSpeed;

	private bool isAdjusting;

	private float adjustTargetValue;

	public UnityEngine.UI.Scrollbar targetScrollBar;
	// Use this for initialization
	void Start ()
	{
		// Starts at the first stop, which is page 1.
		targetScrollBar.value = 0.25f;
		UIController.Instance.currentMenuPage = 1;
		isAdjusting = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Both the left and right mouse buttons count as a drag.
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
			scrollBarValueDown = targetScrollBar.value;
			gameTimeDown = Time.time;
		}
		
		if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) {
			scrollBarValueUp = targetScrollBar.value;
			gameTimeUp = Time.time;
			
			// Speed in bar units per second: moving from 0.25 to 0.4 in 0.5 s gives 0.3.
			scrollBarChangeSpeed = (scrollBarValueUp - scrollBarValueDown) / (gameTimeUp - gameTimeDown);
			
			// Slow drags (|speed| <= 0.2) settle at 0.3 per second, and faster ones at 0.6.
			if (Mathf.Abs (scrollBarChangeSpeed) <= 0.2f) {
				scrollBarAdjustSpeed = 0.3f;
			} else {
				scrollBarAdjustSpeed = 0.6f;
			}
			
			// A release past either outer stop always snaps back to that stop. A release exactly
			// on 0.25, 0.5 or 0.75 starts no adjustment.
			if (scrollBarValueUp < 0.25f) {
				adjustTargetValue = 0.25f;
				isAdjusting = true;
			}
			
			// Between 0.25 and 0.5, a fast forward flick past 0.255 or a slow forward drag past
			// 0.275 goes to 0.5. Moving back, the bar stays at 0.5 only above 0.495 (fast) or
			// 0.475 (slow). Example: a release at 0.3 at speed 0.1 goes to 0.5, and at speed -0.1
			// goes to 0.25. A speed of exactly 0 matches no branch and keeps the previous target.
			if (scrollBarValueUp > 0.25f && scrollBarValueUp < 0.5f) {
				if (scrollBarChangeSpeed > 0.2f) {
					if (scrollBarValueUp > 0.255f) {
						adjustTargetValue = 0.5f;
					} else {
						adjustTargetValue = 0.25f;
					}
				}
				
				if (scrollBarChangeSpeed < - 0.2f) {
					if (scrollBarValueUp > 0.495f) {
						adjustTargetValue = 0.5f;
					} else {
						adjustTargetValue = 0.25f;
					}
				}
				
				if (scrollBarChangeSpeed > 0 && scrollBarChangeSpeed <= 0.2f) {
					if (scrollBarValueUp > 0.275f) {
						adjustTargetValue = 0.5f;
					} else {
						adjustTargetValue = 0.25f;
					}
				}
				
				if (scrollBarChangeSpeed < 0 && scrollBarChangeSpeed >= -0.2f) {
					if (scrollBarValueUp > 0.475f) {
						adjustTargetValue = 0.5f;
					} else {
						adjustTargetValue = 0.25f;
					}
				}
				
				isAdjusting = true;
			}
			
			// The same rule applies to the gap from 0.5 to 0.75, with thresholds 0.505, 0.525,
			// 0.745 and 0.725.
			if (scrollBarValueUp > 0.5f && scrollBarValueUp < 0.75f) {
				if (scrollBarChangeSpeed > 0.2f) {
					if (scrollBarValueUp > 0.505f) {
						adjustTargetValue = 0.75f;
					} else {
						adjustTargetValue = 0.5f;
					}
				}
				
				if (scrollBarChangeSpeed < -0.2f) {
					if (scrollBarValueUp > 0.745f) {
						adjustTargetValue = 0.75f;
					} else {
						adjustTargetValue = 0.5f;
					}
				}
				
				if (scrollBarChangeSpeed > 0 && scrollBarChangeSpeed <= 0.2f) {
					if (scrollBarValueUp > 0.525f) {
						adjustTargetValue = 0.75f;
					} else {
						adjustTargetValue = 0.5f;
					}
				}
				
				if (scrollBarChangeSpeed < 0 && scrollBarChangeSpeed >= -0.2f) {
					if (scrollBarValueUp > 0.725f) {
						adjustTargetValue = 0.75f;
					} else {
						adjustTargetValue = 0.5f;
					}
				}
				
				isAdjusting = true;
			}
			
			if (scrollBarValueUp > 0.75f) {
				adjustTargetValue = 0.75f;
				isAdjusting = true;
			}
		}
		
		if (isAdjusting) {
			// MoveTowards never overshoots, so the exact equality check below is eventually
			// reached.
			targetScrollBar.value = Mathf.MoveTowards(targetScrollBar.value, 
			                                          adjustTargetValue, 
			                                          scrollBarAdjustSpeed * Time.deltaTime);
			// The page is set only on arrival, with 0.25, 0.5 and 0.75 mapping to pages 1, 2 and
			// 3.
			if (targetScrollBar.value == adjustTargetValue) {
				if (adjustTargetValue == 0.25f) {
					UIController.Instance.currentMenuPage = 1;
				}
				if (adjustTargetValue == 0.5f) {
					UIController.Instance.currentMenuPage = 2;
				}
				if (adjustTargetValue == 0.75f) {
					UIController.Instance.currentMenuPage = 3;
				}
				
				isAdjusting = false;
			}
		}
	}
	
	/// <summary>
	/// Sets the bar directly. No snap or page update follows until the next mouse release.
	/// </summary>
	public void ScrollValueAdjust (float value)
	{
		targetScrollBar.value = value;
	}
}
