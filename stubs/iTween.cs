// Small replacement of the iTween tween library, written from the game's calls (not iTween's
// code): MoveTo moves an object to "position" over "time" seconds along "easetype", then sends
// "oncomplete" to it. The tween is a component that advances in Update.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutQuad
	}

	private Vector3 from;
	private Vector3 to;
	private float duration;
	private float elapsed;
	private EaseType ease;
	private string oncomplete;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table [args [i]] = args [i + 1];
		}
		return table;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween> ();
		tween.from = target.transform.position;
		tween.to = (Vector3)args ["position"];
		tween.duration = args.ContainsKey ("time") ? (float)args ["time"] : 1f;
		tween.ease = args.ContainsKey ("easetype") ? (EaseType)args ["easetype"] : EaseType.linear;
		tween.oncomplete = args ["oncomplete"] as string;
	}

	void Update ()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0f && elapsed < duration ? elapsed / duration : 1f;
		if (ease == EaseType.easeOutQuad) {
			t = -t * (t - 2f);
		}
		transform.position = from + (to - from) * t;
		if (t >= 1f) {
			Destroy (this);
			if (oncomplete != null) {
				gameObject.SendMessage (oncomplete);
			}
		}
	}
}
