/*
 * Page tab placed at y = -4.5. It shows its child 0 highlight only while
 * UIController.Instance.currentMenuPage equals selfIndex.
 */
using UnityEngine;

public class TagImage : MonoBehaviour
{
	public int selfIndex;
	
	private GameObject highlightTagImage;
	// Use this for initialization
	void Start ()
	{
		Vector3 tempPosition = transform.position;
		
		tempPosition.y = -4.5f;
		
		transform.position = tempPosition;
		highlightTagImage = transform.GetChild (0).gameObject;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Checked every frame, so the highlight follows ScrollArea's page changes.
		if (UIController.Instance.currentMenuPage == selfIndex) {
			highlightTagImage.SetActive (true);
		} else {
			highlightTagImage.SetActive (false);
		}
	}
}
