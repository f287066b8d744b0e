using UnityEngine;

public class PrefabAutoDestroy : MonoBehaviour
{
	public float lifeTime;

	private float timer;
	// Use this for initialization
	void Start ()
	{
		// The timer counts from Start, so lifeTime is measured from when the object first updates.
		timer = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		timer += Time.deltaTime;
		// A lifeTime of 0 or less destroys the object on its first frame.
		if (timer >= lifeTime) {
			timer = 0f;
			Destroy (gameObject);
		}
	}
}
