/*
 * Static state that other scripts read and write directly across scenes. It holds sprites and
 * sounds loaded once from Resources, game constants, score, settings, reward unlock flags and
 * daily play counters, along with audio helpers and a random permutation builder.
 */
using UnityEngine;

public class MyClass
{
	/// <summary>
	/// These are loaded when the class is first touched, and other scripts index into them by fixed
	/// positions.
	/// </summary>
	public static Sprite[] BallSpriteResources = Resources.LoadAll <Sprite> ("ballsprite");
	public static Sprite[] PropertySpriteResources = Resources.LoadAll <Sprite> ("property");
	public static Sprite[] RewardSpriteResources = Resources.LoadAll <Sprite> ("rewardSprite");
	public static AudioClip[] AudioClipResources = Resources.LoadAll <AudioClip> ("sound");
	
	public static int maxAllowedBallNumer = 18;
	public static int maxAllowedContinousNumber = 2;
	public static int propertyTypeNumber = 4;
	public static float standardDistance = 2.9f;
	public static int winTargetBallValue = 121;
	
	public static int rewardCount = 6;
	/// <summary>
	/// One entry per reward, sized from rewardCount at type initialisation. RewardValueImage adds
	/// each entry to 2 * index to pick a sprite, so each reward has a pair of sprites.
	/// </summary>
	public static int[] rewardUnlockState = new int[rewardCount];
	public static int[] originalRewardUnlockState = new int[rewardCount];
	
	public static int currentTutorialStep = 0;
	public static int totalTutorialStep = 6;
	
	public static int score = 0;
	public static int bestScore = 0;
	public static GameState gameState = GameState.Load;
	public static bool soundEnable = true;
	public static int autoSaveEnable = 0;
	public static int firstPlay = 1;
	public static int playedNumerToday = 0;
	public static int popRateTargetPlayedNumber = 5;
	public static int popRateEnableToday = 1;
	public static int lastPlayYear = 0;
	public static int lastPlayMonth = 0;
	public static int lastPlayDay = 0;
	
	//audio_source: audio source component to play clip
	//audio_clip: audio clip to play
	//enabled: to enable or to disable playing clip
	public static void AudioPlay (AudioSource audio_source, AudioClip audio_clip, bool enabled)
	{
		// A null source or a disabled sound setting makes this a no-op.
		if (audio_source != null)
			if (enabled)
				audio_source.PlayOneShot (audio_clip);
	}
	
	/// <summary>
	/// Plays the source's own assigned clip instead of a one-shot clip.
	/// </summary>
	public static void AudioPlay (AudioSource audio_source, bool enable)
	{
		if (audio_source != null)
			if (enable)
				audio_source.Play ();
	}
	
	public static void AudioStop (AudioSource audio_source)
	{
		if (audio_source != null)
			audio_source.Stop ();
	}
	
	/// <summary>
	/// Returns a random permutation of 0..m-1: step i picks j in [0, m - i) and takes the j-th
	/// still-unused number. For m = 3: j = 1 takes 1; then j = 1 among {0, 2} takes 2; then j = 0
	/// takes 0, giving [1, 2, 0]. With m = 0 the array is empty.
	/// </summary>
	public static int[] CreatRandomArray (int m)
	{
		int[] usedFlag = new int[m];
		int[] randomArray = new int[m];
		int j;
		
		for (int i = 0; i < m; i++) {
			j = Random.Range (0, m - i);
			int k = -1;
			for (int s = 0; s < m; s++) {
				if (usedFlag [s] == 0) {
					k++;
				}
				if (k == j) {
					randomArray [i] = s;
					usedFlag [s] = 1;
					break;
				}
			}
		}
		return randomArray;
	}
}
