// Stand-in of the Unity engine (not Unity's code): what Unity draws or plays. Nothing is drawn;
// each sound started prints a line, and show prints what would be seen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;

		internal override string Describe () => enabled ? Drawing.Describe ("sprite", sprite, color) : null;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;

		internal override string Describe () => "particles " + startColor;
	}

	public class AudioSource : Behaviour
	{
		/// <summary>The clip Play starts, set as the inspector would.</summary>
		public AudioClip clip;
		private bool isPlaying;

		public void PlayOneShot (AudioClip clip)
		{
			Engine.Log ("sound " + gameObject.name + ": " + clip?.name);
		}

		public void Play ()
		{
			isPlaying = true;
			Engine.Log ("sound " + gameObject.name + ": " + clip?.name + " (playing)");
		}

		public void Stop ()
		{
			if (isPlaying) {
				Engine.Log ("sound " + gameObject.name + ": stopped");
			}
			isPlaying = false;
		}
	}

	// Keeps triggers and bools; the host gives it what its clips would call: a message sent a set
	// time after the object is enabled, or after a named trigger.
	public class Animator : Behaviour
	{
		private List<(string trigger, string message, float seconds)> messages = new List<(string, string, float)> ();
		private Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		/// <summary>The host: send a message this long after the object is enabled (trigger null) or after the trigger.</summary>
		public void Calls (string trigger, string message, float seconds)
		{
			messages.Add ((trigger, message, seconds));
		}

		internal override void Reset ()
		{
			bools = new Dictionary<string, bool> ();
		}

		internal override void Activated () => Fire (null);

		public void SetTrigger (string name)
		{
			Fire (name);
		}

		public void SetBool (string name, bool value)
		{
			bools [name] = value;
		}

		private void Fire (string trigger)
		{
			foreach (var m in messages.Where (m => m.trigger == trigger)) {
				Engine.Schedule (this, () => gameObject.SendMessage (m.message), m.seconds);
			}
		}

		internal override string Describe () => bools.Count == 0 ? null : string.Join (" ", bools.Select (b => b.Key + "=" + b.Value));
	}

	internal static class Drawing
	{
		internal static string Describe (string kind, Object sprite, Color color)
		{
			string text = kind + " " + (sprite?.name ?? "-");
			return color.ToString () == Color.white.ToString () ? text : text + " " + color;
		}

		internal static string Number (float value) => value.ToString ("0.###", CultureInfo.InvariantCulture);
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;

		internal override string Describe () => !enabled ? null : Drawing.Describe ("image", sprite, color) + (fillAmount != 1f ? " fill " + Drawing.Number (fillAmount) : "");
	}

	public class Text : Behaviour
	{
		public string text = "";

		internal override string Describe () => enabled ? "text \"" + text + "\"" : null;
	}

	public class Scrollbar : Behaviour
	{
		public float value;

		internal override string Describe () => "value " + Drawing.Number (value);
	}
}
