using UnityEngine;

public class TestGameObject : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Moves up to height 10 in 0.2 s, and then the callback sets it to 11.
		iTween.MoveTo (gameObject, 
		               iTween.Hash ("position", Vector3.up * 10, "time", 0.2f,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "TestMoveEnd"));
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	/// <summary>
	/// The name must match the "oncomplete" string given to iTween.
	/// </summary>
	public void TestMoveEnd ()
	{
		transform.position = Vector3.up * 11;
	}
}
