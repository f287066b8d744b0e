using UnityEngine;

public class ReconfirmNoButton : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void ReconfirmNoButtonClick ()
	{
		// Hides the whole confirmation panel, so this button must be its direct child.
		transform.parent.gameObject.SetActive (false);
	}
}
