/*
 * Runs one round of a ring-merging puzzle: numbered balls sit on a circle around a central ball. A
 * release on the circle panel inserts the central ball into the ring, or, for minus and
 * transformation balls, takes or copies a ring ball; plus and continuous property balls then merge
 * matching neighbour pairs layer by layer. ballArray holds the ring in order, currentBallNumer its
 * count, and latestBall/latestBallComponent the central ball, and every method shares them.
 * CreatNewCentralBall spawns each next central ball from per-property step counters, while
 * CombineCompleteOnce and the two BallCombine methods call one another to run a merge chain that
 * ends in BallPositionAdjust, AutoSave, GameWin or GameDefeat. Score, rewards and round state live
 * in static MyClass fields and PlayerPrefs keys, written by AutoSave and OnDisable and read in
 * Awake and Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SocialPlatforms;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the GameController that woke last, giving other scripts a static handle.
	/// </summary>
	public static GameController Instance;
	public GameObject ballPrefab;
	public GameObject sealBallPrefab;
	public GameObject plusShinePrefab;
	public GameObject minuShinePrefab;
	public GameObject transformationShinePrefab;
	public GameObject sxlShinePrefab;
	public GameObject fragmentFallPrefab;
	public GameObject explosionPrefab;
	public GameObject sealExplosionPrefab;
	public Text scoreText;
	public Text bestScoreText;
	public Image indicateCircleImage;
	public SpriteRenderer outlineGreyCircle;
	public SpriteRenderer indicatePointer;
	public GameObject accountInterfaceImage;
	public GameObject rewardMenuImage1;
	public GameObject rewardMenuImage2;
    /// <summary>
    /// Indexed by value for number balls and by winTargetBallValue + 1 + PropertyIndex for property
    /// balls, so the property colours follow the number colours in the array.
    /// </summary>
    public Color[] ballColor;
    public int initBallNumer;
	public int currentBallNumer;
	public int currentPlusNumer;
	public int currentMaxBallValue;
	public int currentContinousNumer;
    public int  rewardUnlockIndex;
	/// <summary>
	/// Per property index (0 plus, 1 minus, 2 transformation, 3 continuous, matching the shine
	/// prefab used for each), the turns since it last came due; CreatNewCentralBall compares it for
	/// equality with stepToNextProperty.
	/// </summary>
	public int[] stepFromLastProperty;
	public int[] stepToNextProperty;
	/// <summary>
	/// Bounds for Random.Range when drawing a new target for indices 1 to 3; the int upper bound is
	/// exclusive, so minus waits 9 to 15 turns. Index 0 draws from CalculateNextStepForPlus
	/// instead.
	/// </summary>
	public int[] lowerRandomStep;
	public int[] upperRandomStep;
	/// <summary>
	/// Percent chance that a due property actually spawns: 100 for plus, and 0 for continuous until
	/// reward 3 is unlocked.
	/// </summary>
	public int[] propertyRefreshProbability;
	/// <summary>
	/// Marks a property that came due on the same turn as a lower index; it is served on a later
	/// call, and step counting pauses until then.
	/// </summary>
	public bool[] propertyRefreshConflict;
	/// <summary>
	/// Gates CirclePanelClickUp; it is cleared while a move or merge chain runs and set again when
	/// the chain or turn ends.
	/// </summary>
	public bool circleClickEnable;
	public bool ballCombineCompleted;
	public bool ballCombineByContinousExist;
	public bool selectMoveEnd;
	public bool initAdjustEnd;
	public bool quickCombineExist;
	public bool popRateEnable;
	public Vector3 selectMoveDestination;
	/// <summary>
	/// Gap chosen by CalculateSelectMoveDestination; the central ball is inserted right after ring
	/// ball selectInsertIndex.
	/// </summary>
	public int selectInsertIndex;
	public int selectRemoveIndex;
	public int adjustedBallNumer;
	public int combinedBallNumer;
	public int combineCentralBallValue;
	/// <summary>
	/// First locked reward index at the start of a chain and after its latest merge; when End
	/// exceeds Start, the chain unlocked rewards and the reward menu opens as the chain closes.
	/// </summary>
	public int unlockStartIndex;
	public int unlockEndIndex;
	/// <summary>
	/// Angle a merging pair turns per layer; the pair of layer k turns (k + 1) times this, because
	/// the ring is re-spaced only after the chain ends.
	/// </summary>
	public float combineBaseAngle;
	/// <summary>
	/// Pair merges done in the current chain; it feeds the score formula and picks the merge sound
	/// clip.
	/// </summary>
	public int combineLayer;
	public int totalCombineLayerByContinous;
	public int baseBallValueByContinous;
	public Ball latestContinousPropertyBallComponent;
	/// <summary>
	/// Midpoints between each ring ball and the next, filled by RefreshCandidatePosition; a release
	/// snaps to the nearest one.
	/// </summary>
	public Vector3[] candidatePosition;
	public float[] candidateAngle;
	/// <summary>
	/// Score multiplier recomputed from rewards 1 and 5 in Start and after every merge.
	/// </summary>
	public float scoreRate;

	/// <summary>
	/// Opening values and a shuffled order for dealing them, filled by CreatInitRandomBallValue.
	/// </summary>
	private int[] BallInitRandomValue;
	private int[] BallInitRandomIndex;
	private Vector3 mouseUpPosition;

	private float initAngle;

	public BallArray ballArray = new BallArray();

	private AudioSource audioPlayer0;
	private AudioSource audioPlayer1;
	private AudioSource audioPlayer2;
    public GameObject latestBall;
	public Ball latestBallComponent;
	public Ball retreatBallComponent;
	private Ball combineCentralBallComponent;
	private Ball firstBallWillCombine;
	private Ball secondBallWillCombine;
	private GameObject ballParticle;
	private GameObject explosionParticle;
	/// <summary>
	/// Copies of ballColor at 0.7 alpha for the outline circle and pointer, built in Start.
	/// </summary>
	private Color[] ballColorSemitransparent=new Color[126];
	// Use this for initialization
	void Awake () {
        Application.targetFrameRate = 60;

        Instance = this;
		Input.multiTouchEnabled = false;
		// Loads persisted reward flags and daily rate-prompt counters before any Start runs.
		for(int i = 0; i < MyClass.rewardCount; i++)
		{
			MyClass.rewardUnlockState[i] = PlayerPrefs.GetInt("rewardUnlockState" + i, 0);
		}

		MyClass.bestScore =  PlayerPrefs.GetInt("bestScore",0);
		MyClass.autoSaveEnable = PlayerPrefs.GetInt("autoSaveEnable",0);
		MyClass.playedNumerToday = PlayerPrefs.GetInt("playedNumerToday",0);
		MyClass.popRateEnableToday = PlayerPrefs.GetInt("popRateEnableToday",1);
		// Missing date keys default to today, so a first launch counts as the same day.
		MyClass.lastPlayYear = PlayerPrefs.GetInt("lastPlayYear", System.DateTime.Today.Year);
		MyClass.lastPlayMonth = PlayerPrefs.GetInt("lastPlayMonth", System.DateTime.Today.Month);
		MyClass.lastPlayDay = PlayerPrefs.GetInt("lastPlayDay", System.DateTime.Today.Day);

		// On a new day the per-day play counter restarts and the rate prompt is allowed again.
		if(System.DateTime.Today.Year == MyClass.lastPlayYear && System.DateTime.Today.Month == MyClass.lastPlayMonth && System.DateTime.Today.Day == MyClass.lastPlayDay)
		{

		}
		else
		{
			MyClass.playedNumerToday = 0;
			MyClass.popRateEnableToday = 1;
		}


	}
	void Start () {
		MyClass.gameState = GameState.Playing;

		audioPlayer0 = GameObject.Find ("AudioPlayer0").GetComponent<AudioSource> ();
		audioPlayer1 = GameObject.Find ("AudioPlayer1").GetComponent<AudioSource> ();
		audioPlayer2 = GameObject.Find ("AudioPlayer2").GetComponent<AudioSource> ();

		for(int i = 0;i < ballColor.Length;i++)
		{
			Color tempcolor = ballColor[i];
			tempcolor.a = 0.7f;
			ballColorSemitransparent[i] = tempcolor;
		}

		currentContinousNumer = 0;

		// Sized to the largest allowed ring so the arrays never need to grow during play.
		candidatePosition = new Vector3[MyClass.maxAllowedBallNumer];
		candidateAngle = new float[MyClass.maxAllowedBallNumer];

		// Example: with rewards 1 and 5 both unlocked the rate is 1 + 0.2 + 0.8 = 2.0.
		scoreRate = 1.0f + 0.2f * MyClass.rewardUnlockState[1] + 0.8f * MyClass.rewardUnlockState[5];

		stepFromLastProperty = new int[MyClass.propertyTypeNumber];
		stepToNextProperty = new int[MyClass.propertyTypeNumber];
		propertyRefreshConflict = new bool[MyClass.propertyTypeNumber];
		lowerRandomStep = new int[]{1, 9, 25, 35};
		upperRandomStep = new int[] {5, 16, 31, 41};
		upperRandomStep[0] = 6 - MyClass.rewardUnlockState[4];
		// With rewards 0 and 2 unlocked, a due minus spawns 50% of the time and a due
		// transformation 30%.
		propertyRefreshProbability = new int[] {100, 30 + 20 * MyClass.rewardUnlockState[0], 
			10 + 20 * MyClass.rewardUnlockState[2], 10*MyClass.rewardUnlockState[3]};

		stepToNextProperty[0] = CalculateNextStepForPlus(MyClass.rewardUnlockState[4]);
		for(int i = 1;i < MyClass.propertyTypeNumber;i++)
		{
			stepToNextProperty[i] = UnityEngine.Random.Range(lowerRandomStep[i], upperRandomStep[i]);
		}

		// autoSaveEnable 0 means there is no saved round, so a fresh one is dealt; otherwise the
		// ring is rebuilt from the AutoSave keys.
		if(MyClass.autoSaveEnable == 0)
		{
            initBallNumer = 6;
            currentBallNumer = initBallNumer;
			currentPlusNumer = 0;

			// Random start angle; ball i sits at initAngle + i * 60 for six balls.
			initAngle = UnityEngine.Random.Range(0.0f, 360.0f);

			CreatInitRandomBallValue();

			for(int i = 0;i < initBallNumer;i++)
			{
				latestBall = Instantiate(ballPrefab, ballPrefab.transform.position, Quaternion.identity) as GameObject;
				latestBallComponent = latestBall.GetComponent<Ball>();
				latestBallComponent.BallTypeState = 0;
				latestBallComponent.BallPositionState = 0;
				latestBallComponent.FigureValue = BallInitRandomValue[BallInitRandomIndex[i]];
                latestBallComponent.BallAngleOffset = initAngle + i * (360.0f / initBallNumer);
                latestBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.BallSpriteResources[latestBallComponent.FigureValue];
				// Point on the ring of radius standardDistance; the ball starts at the prefab
				// position and slides there in 0.2 s.
				Vector3 targetTransofrm = new Vector3 (Mathf.Cos (latestBallComponent.BallAngleOffset * Mathf.PI/180), Mathf.Sin (latestBallComponent.BallAngleOffset * Mathf.PI/180),0.0f) * MyClass.standardDistance;
				ballArray.Add(latestBallComponent);
				iTween.MoveTo(latestBall,iTween.Hash("easetype", iTween.EaseType.linear, "time", 0.2f,"position",targetTransofrm,"oncomplete","BallInitMoveEnd")); 
			}

			// The central ball must exist before AutoSave reads latestBallComponent, and the gaps
			// must exist before the first release.
			CreatNewCentralBall();
			RefreshCandidatePosition();
			CalculateMaxCombinableArea();
			MyClass.score=0;

			AutoSave();
		}
		else {
			currentBallNumer = PlayerPrefs.GetInt("currentBallNumer", 0);
			currentPlusNumer = PlayerPrefs.GetInt("currentPlusNumer", 0);

			// Only ball 0's saved angle is read: every other ball is stacked on ball 0, and
			// BallPositionAdjust(0) then spreads them 360 / n apart in saved order.
			float anglePrevious = 0;
			Vector3 positionPrevious=Vector3.zero;
			for (int i = 0; i < currentBallNumer; i++) {
				latestBall = Instantiate(ballPrefab, ballPrefab.transform.position, Quaternion.identity) as GameObject;
				latestBallComponent = latestBall.GetComponent<Ball>();
				latestBallComponent.BallTypeState = PlayerPrefs.GetInt("BallTypeState" + i, 0);
				latestBallComponent.BallPositionState = 0;

				if (i == 0) {
					latestBallComponent.BallAngleOffset = PlayerPrefs.GetFloat("BallAngleOffset" + i, 0.0f);
					anglePrevious =  latestBallComponent.BallAngleOffset;
					latestBallComponent.transform.position = new Vector3 (Mathf.Cos(latestBallComponent.BallAngleOffset * Mathf.PI/180), 
						Mathf.Sin (latestBallComponent.BallAngleOffset * Mathf.PI/180),0.0f) * MyClass.standardDistance;				
					positionPrevious = latestBallComponent.transform.position;
				} else {
					latestBallComponent.transform.position = positionPrevious;
					latestBallComponent.BallAngleOffset= anglePrevious;
				}

				// Number balls restore their value sprite; property balls restore their index and
				// matching shine, and a continuous ball also replays clip 15.
				if(latestBallComponent.BallTypeState==0)
				{
					latestBallComponent.FigureValue = PlayerPrefs.GetInt("FigureValue" + i, 0);
					latestBallComponent.GetComponent<SpriteRenderer> ().sprite = MyClass.BallSpriteResources[latestBallComponent.FigureValue];
				}
				else
				{
					latestBallComponent.PropertyIndex = PlayerPrefs.GetInt("PropertyIndex" + i, 0);
					latestBallComponent.GetComponent<SpriteRenderer> ().sprite = MyClass.PropertySpriteResources[latestBallComponent.PropertyIndex];
					if(latestBallComponent.PropertyIndex==0)
					{
						ballParticle = Instantiate(plusShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
						ballParticle.transform.SetParent(latestBallComponent.transform);
					}
					if(latestBallComponent.PropertyIndex==1)
					{
						ballParticle = Instantiate(minuShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
						ballParticle.transform.SetParent(latestBallComponent.transform);
					}
					if(latestBallComponent.PropertyIndex==2)
					{
						ballParticle = Instantiate(transformationShinePrefab, latestBallComponent.transform.position+Vector3.forward*0.5f, Quaternion.identity) as GameObject;
						ballParticle.transform.SetParent(latestBallComponent.transform);
					}
					if(latestBallComponent.PropertyIndex==3)
					{
						MyClass.AudioPlay(audioPlayer2,MyClass.AudioClipResources[15],MyClass.soundEnable);
						ballParticle = Instantiate(sxlShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
						ballParticle.transform.SetParent(latestBallComponent.transform);
					}
				}

				ballArray.Add(latestBallComponent);
			}

			initAdjustEnd = false;
			// Reset before BallPositionAdjust starts the spreading rotation.
			adjustedBallNumer = 0;
			BallPositionAdjust(0);

			latestBall  = Instantiate(ballPrefab, ballPrefab.transform.position, Quaternion.identity) as GameObject;
			latestBallComponent = latestBall.GetComponent<Ball>();
			// The central ball is rebuilt at the origin with BallPositionState 1, as
			// CreatNewCentralBall makes it.
			latestBallComponent.BallTypeState = PlayerPrefs.GetInt("CentralBallTypeState", 0);
			latestBallComponent.BallPositionState = 1;
			latestBallComponent.transform.position = Vector3.zero;
			if(latestBallComponent.BallTypeState==0)
			{
				latestBallComponent.FigureValue = PlayerPrefs.GetInt("CentralBallFigureValue", 0);
				latestBallComponent.GetComponent<SpriteRenderer> ().sprite = MyClass.BallSpriteResources[latestBallComponent.FigureValue];
				indicateCircleImage.color = ballColor[latestBallComponent.FigureValue];
				outlineGreyCircle.color = ballColorSemitransparent [latestBallComponent.FigureValue];
				indicatePointer.color = ballColorSemitransparent [latestBallComponent.FigureValue];
			}
			else
			{
				latestBallComponent.PropertyIndex = PlayerPrefs.GetInt("CentralBallPropertyIndex", 0);
				latestBallComponent.GetComponent<SpriteRenderer> ().sprite = MyClass.PropertySpriteResources[latestBallComponent.PropertyIndex];
				if(latestBallComponent.PropertyIndex==0)
				{
					ballParticle = Instantiate(plusShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
					ballParticle.transform.SetParent(latestBallComponent.transform);
				}

				if(latestBallComponent.PropertyIndex==1)
				{
					ballParticle = Instantiate(minuShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
					ballParticle.transform.SetParent(latestBallComponent.transform);
				}
					
				if(latestBallComponent.PropertyIndex==2)
				{
					ballParticle = Instantiate(transformationShinePrefab, latestBallComponent.transform.position+Vector3.forward*0.5f, Quaternion.identity) as GameObject;
					ballParticle.transform.SetParent(latestBallComponent.transform);
				}
				if(latestBallComponent.PropertyIndex==3)
				{
					// A restored continuous central ball counts toward currentContinousNumer, as a
					// newly spawned one does.
					currentContinousNumer++;
					MyClass.AudioPlay(audioPlayer2,MyClass.AudioClipResources[15],MyClass.soundEnable);
					ballParticle = Instantiate(sxlShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
					ballParticle.transform.SetParent(latestBallComponent.transform);
				}
				// Property colours sit after the number colours, at winTargetBallValue + 1 +
				// PropertyIndex.
				indicateCircleImage.color = ballColor[MyClass.winTargetBallValue+1+latestBallComponent.PropertyIndex];
				outlineGreyCircle.color = ballColorSemitransparent [MyClass.winTargetBallValue+1+latestBallComponent.PropertyIndex];
				indicatePointer.color = ballColorSemitransparent [MyClass.winTargetBallValue+1+latestBallComponent.PropertyIndex];
			}

			MyClass.score = PlayerPrefs.GetInt("score",0);
			scoreText.text = MyClass.score.ToString();
		}
		ballCombineCompleted = false;
		ballCombineByContinousExist=false;
		
		// Set only after setup, so the round counts as saved until GameWin or GameDefeat clears
		// it.
		MyClass.autoSaveEnable = 1;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	

	/// <summary>
	/// Writes the persistent settings back, stamping today's date so the next Awake can detect a
	/// new day.
	/// </summary>
	void OnDisable(){
		for(int i = 0; i < MyClass.rewardCount; i++)
		{
			PlayerPrefs.SetInt("rewardUnlockState" + i, MyClass.rewardUnlockState[i]);
		}

		PlayerPrefs.SetInt("bestScore", MyClass.bestScore);
		PlayerPrefs.SetInt("autoSaveEnable", MyClass.autoSaveEnable);
		PlayerPrefs.SetInt("playedNumerToday",MyClass.playedNumerToday);	
		PlayerPrefs.SetInt("popRateEnableToday",MyClass.popRateEnableToday);	
		PlayerPrefs.SetInt("lastPlayYear", System.DateTime.Today.Year);
		PlayerPrefs.SetInt("lastPlayMonth", System.DateTime.Today.Month);
		PlayerPrefs.SetInt("lastPlayDay", System.DateTime.Today.Day);
	}


	/// <summary>
	/// Values 1, 2 and 3 are always dealt; the remaining slots draw 1 to 3, because Range's int
	/// upper bound is exclusive. Start reads them through BallInitRandomIndex from
	/// MyClass.CreatRandomArray, which spreads them around the ring. initBallNumer must be at least
	/// 3.
	/// </summary>
	public void CreatInitRandomBallValue()
	{
		BallInitRandomValue = new int[initBallNumer];
		BallInitRandomIndex = new int[initBallNumer];

		BallInitRandomValue[0] = 1;
		BallInitRandomValue[1] = 2;
		BallInitRandomValue[2] = 3;

		for(int i = 3;i < initBallNumer; i++)
		{
			BallInitRandomValue[i] = UnityEngine.Random.Range(1, 4);
		}
		BallInitRandomIndex = MyClass.CreatRandomArray (initBallNumer);
	}

	/// <summary>
	/// Scans the ring only, not the central ball; property balls count with whatever FigureValue
	/// they hold, and an empty ring gives 0.
	/// </summary>
	public void GetMaxBallValue()
	{
		int tempMax = 0;

		for(int i = 0; i < currentBallNumer; i++)
		{
			if(ballArray[i].FigureValue > tempMax)
			{
				tempMax =  ballArray[i].FigureValue;
			}
		}
		currentMaxBallValue = tempMax;
	}

	/// <summary>
	/// Rolls 0 to 99 and maps the roll through a table chosen by the ring's highest value. Example:
	/// a maximum of 4 and a roll of 65 give 2 (the 40 to 69 band). A maximum of 5 caps the result
	/// at 4, while a maximum below 3 falls to the default table, which can give up to 5.
	/// </summary>
	public int CalculateCentralBallValue()
	{
		int i = UnityEngine.Random.Range (0, 100);
		int tempValue = 0;

		GetMaxBallValue ();

		switch (currentMaxBallValue) {
		case 3:
			if(i<50)
			{
				tempValue = 1;
			}
			else
			{
				tempValue = 2;
			}
			break;
		case 4:
			if(i<40)
			{
				tempValue = 1;
			}
			else if(i<70)
			{
				tempValue = 2;
			}
			else
			{
				tempValue = 3;
			}
			break;
		case 5:
			if(i<30)
			{
				tempValue = 1;
			}
			else if(i<60)
			{
				tempValue = 2;
			}
			else if(i<80)
			{
				tempValue = 3;
			}
			else
			{
				tempValue = 4;
			}
			break;
		default :
			if(i<30)
			{
				tempValue = 1;
			}
			else if(i<55)
			{
				tempValue = 2;
			}
			else if(i<75)
			{
				tempValue = 3;
			}
			else if(i<90)
			{
				tempValue = 4;
			}
			else
			{
				tempValue = 5;
			}
			break;
		}

		return tempValue;
	}

	/// <summary>
	/// Decides whether the next central ball is a property ball. A queued conflict for indices 1 to
	/// 3 is served first; otherwise the lowest index whose counter equals its target wins, and
	/// later indices due on the same turn are queued. The chosen index then spawns with
	/// propertyRefreshProbability; whether it spawns or not, its counter resets and a new target is
	/// drawn. If nothing is chosen or the roll fails, a number ball from CalculateCentralBallValue
	/// is made.
	/// </summary>
	public void CreatNewCentralBall()
	{
		int j = 0;
		int k = 0;
		int l = 0;
		int m = 0;
		bool confilct = false;

		latestBall  = Instantiate(ballPrefab, ballPrefab.transform.position, Quaternion.identity) as GameObject;
		latestBallComponent = latestBall.GetComponent<Ball>();

		// Index 0 never needs this check, because conflicts are flagged only for indices after the
		// winner.
		for(int i = 1;i < MyClass.propertyTypeNumber; i++)
		{
            if (propertyRefreshConflict[i])
            {
                confilct = true;
                k = 1;
                l = i;
                break;
            }
        }
        if (!confilct)
        {
            for(int i = 0;i < MyClass.propertyTypeNumber; i++)
            {
                if(stepFromLastProperty[i] == stepToNextProperty[i])
                {
                    k = 1;
                    l = i;
                    for(j = i+1;j < MyClass.propertyTypeNumber;j++)
                    {
                        if(stepFromLastProperty[j] == stepToNextProperty[j])
                        {
                            propertyRefreshConflict[j] = true;
                        }
                    }
                    break;
                }
            }
        }
		if(k==1)
		{
			// Example: a due minus with probability 50 spawns on rolls 0 to 49.
			m = UnityEngine.Random.Range (0, 100);
			if(m<propertyRefreshProbability[l])
			{
				latestBallComponent.BallTypeState = 1;
				latestBallComponent.BallPositionState = 1;
				latestBallComponent.PropertyIndex = l;
				latestBallComponent.transform.position=Vector3.zero;
				latestBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.PropertySpriteResources[l];
				if(l==0)
				{
					ballParticle = Instantiate(plusShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
					ballParticle.transform.SetParent(latestBallComponent.transform);
				}
				if(l==1)
				{
					ballParticle = Instantiate(minuShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
					ballParticle.transform.SetParent(latestBallComponent.transform);
				}
				if (l == 2) {
					ballParticle = Instantiate (transformationShinePrefab, latestBallComponent.transform.position + Vector3.forward * 0.5f, Quaternion.identity) as GameObject;
					ballParticle.transform.SetParent (latestBallComponent.transform);
				}
				if(l==3)
				{
					currentContinousNumer++;
					MyClass.AudioPlay(audioPlayer2,MyClass.AudioClipResources[15],MyClass.soundEnable);
					ballParticle = Instantiate(sxlShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
					ballParticle.transform.SetParent(latestBallComponent.transform);
				}
				// The counter is reset here and in the failed-roll branch, so a due property is
				// used up either way.
				stepFromLastProperty[l] = 0;
				if(l==0)
				{
					stepToNextProperty[l] =  CalculateNextStepForPlus(MyClass.rewardUnlockState[4]);
				}
				else
				{
					stepToNextProperty[l]= UnityEngine.Random.Range(lowerRandomStep[l], upperRandomStep[l]);
				}
				propertyRefreshConflict[l] = false;
				indicateCircleImage.color = ballColor[MyClass.winTargetBallValue+1+l];
				outlineGreyCircle.color = ballColorSemitransparent [MyClass.winTargetBallValue+1+l];
				indicatePointer.color = ballColorSemitransparent [MyClass.winTargetBallValue+1+l];
				return;
			}
			else
			{
				// Clearing k lets the number-ball branch below run.
				k=0;
				stepFromLastProperty[l] = 0;
				if(l==0)
				{
					stepToNextProperty[l] =  CalculateNextStepForPlus(MyClass.rewardUnlockState[4]);
				}
				else
				{
					stepToNextProperty[l]= UnityEngine.Random.Range(lowerRandomStep[l], upperRandomStep[l]);
				}
				propertyRefreshConflict[l] = false;
			}
		}
		if(k==0)
		{
			latestBallComponent.BallTypeState = 0;
			latestBallComponent.BallPositionState = 1;
			latestBallComponent.FigureValue = CalculateCentralBallValue();
			latestBallComponent.transform.position=Vector3.zero;
			latestBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.BallSpriteResources[latestBallComponent.FigureValue];
			indicateCircleImage.color = ballColor[latestBallComponent.FigureValue];
			outlineGreyCircle.color = ballColorSemitransparent [latestBallComponent.FigureValue];
			indicatePointer.color = ballColorSemitransparent [latestBallComponent.FigureValue];
		}
	}

	/// <summary>
	/// Assumes an evenly spaced ring, so candidate i sits half a slot past ball i. Example: with 6
	/// balls, a ball at 30 degrees gives a candidate at 60, between it and the next ball at 90.
	/// Rerun it whenever the count or the angles change, or releases snap to old gaps.
	/// </summary>
	public void RefreshCandidatePosition()
	{
		for(int i = 0; i < currentBallNumer; i++)
		{
			float tempangle = ballArray[i].BallAngleOffset + (180.0f/currentBallNumer);
			candidateAngle[i] = tempangle;
			candidatePosition[i] = new Vector3 (Mathf.Cos (tempangle * Mathf.PI / 180), Mathf.Sin (tempangle * Mathf.PI / 180), 0.0f) * MyClass.standardDistance;
		}
	}

	/// <summary>
	/// Handles a release on the circle panel. Number, plus and continuous central balls are
	/// inserted at the nearest gap; a minus ball pulls the touched ring ball to the centre; a
	/// transformation ball turns into a copy of the touched ring ball.
	/// </summary>
	public void CirclePanelClickUp()
	{
		if(circleClickEnable)
		{
			// Snapshot of the reward flags before this turn's merges.
			for(int i = 0; i < MyClass.rewardCount; i++)
			{
				MyClass.originalRewardUnlockState[i] = MyClass.rewardUnlockState[i];
			}
			int number = 0;
			mouseUpPosition = Camera.main.ScreenToWorldPoint( Input.mousePosition);
			mouseUpPosition.z=0.0f;

			if(latestBallComponent.BallTypeState==0||(latestBallComponent.BallTypeState==1&&latestBallComponent.PropertyIndex==0)||(latestBallComponent.BallTypeState==1&&latestBallComponent.PropertyIndex==3))
			{
				// Releases outside a 10 by 10 world-unit square around the origin are ignored.
				if(Mathf.Abs(mouseUpPosition.x)<=5.0f&&Mathf.Abs(mouseUpPosition.y)<=5.0f)
				{
					circleClickEnable = false;
					CalculateSelectMoveDestination();
					latestBallComponent.selectMoving = true;
					selectMoveEnd = false;
					iTween.MoveTo(latestBall,iTween.Hash("easetype", iTween.EaseType.linear, "time", 0.2f,"position",selectMoveDestination,"oncomplete","BallSelectMoveEnd")); 
					// The new ball takes the candidate angle, half a slot after ball
					// selectInsertIndex, and goes in right after it; for the last gap the modulo
					// inserts at index 0.
					latestBallComponent.BallAngleOffset = ballArray[selectInsertIndex].BallAngleOffset + (180.0f/currentBallNumer);
					ballArray.Insert ((selectInsertIndex + 1) % currentBallNumer, latestBallComponent);
					currentBallNumer++;
					// Computed after the count grows, so the layer limit includes the inserted
					// ball.
					CalculateTotalLayerByContinous();
					adjustedBallNumer=0;
					// The ring re-spaces around the inserted ball, which keeps its own angle.
					BallPositionAdjust(ballArray.IndexOf(latestBallComponent));

					for(int i=1;i<MyClass.propertyTypeNumber;i++)
					{
						if(propertyRefreshConflict[i])
						{
							number++;
						}
					}
					// Counters advance only when no conflict is queued, so they hold still while a
					// queued property is served.
					if(number==0)
					{
						for(int i=0;i<MyClass.propertyTypeNumber;i++)
						{
							stepFromLastProperty[i]++;
						}	
					}

					// Spawned after insertion, so CalculateCentralBallValue sees the ring with the
					// inserted ball.
					CreatNewCentralBall();
				}
			}

			else if(latestBallComponent.BallTypeState==1&&latestBallComponent.PropertyIndex==1)
			{
				if(MinuSelectMoveDetection())
				{
					circleClickEnable = false;
					ballArray[selectRemoveIndex].retreatMoving = true;
					selectMoveEnd = false;
					MyClass.AudioPlay(audioPlayer1,MyClass.AudioClipResources[12],MyClass.soundEnable);
					iTween.MoveTo(ballArray[selectRemoveIndex].gameObject,iTween.Hash("easetype", iTween.EaseType.linear, "time", 0.2f,"position",Vector3.zero,
						"oncomplete","BallRetreatMoveEnd"));
					// The minus ball is destroyed and the pulled ring ball becomes latestBall, the
					// next central ball.
					Destroy(latestBall);
					latestBall = ballArray[selectRemoveIndex].gameObject;
					latestBallComponent = latestBall.GetComponent<Ball>();
					ballArray.Remove(latestBallComponent);
					currentBallNumer--;
					adjustedBallNumer=0;
					// Re-spaces around the ball just before the removed slot. Example: with 5
					// balls, removing index 0 leaves 4 and centres on (0 - 1 + 4) % 4 = 3.
					BallPositionAdjust((selectRemoveIndex - 1 + currentBallNumer) % currentBallNumer);		
				}
			}

			else if(latestBallComponent.BallTypeState==1&&latestBallComponent.PropertyIndex==2)
			{
				if(MinuSelectMoveDetection())
				{
					// Copies the touched ball's type, value, property index and sprite; the ring
					// ball stays in place and circleClickEnable stays set.
					latestBallComponent.BallTypeState=ballArray[selectRemoveIndex].BallTypeState;
					latestBallComponent.FigureValue=ballArray[selectRemoveIndex].FigureValue;
					latestBallComponent.PropertyIndex = ballArray[selectRemoveIndex].PropertyIndex;
					latestBallComponent.GetComponent<SpriteRenderer>().sprite =ballArray[selectRemoveIndex].GetComponent<SpriteRenderer>().sprite;
					if(latestBallComponent.BallTypeState==1&&latestBallComponent.PropertyIndex==0)
					{
						// Child 0 is the transformation shine made with this ball; a plus shine
						// replaces it when the copy is a plus ball.
						Destroy(latestBallComponent.transform.GetChild(0).gameObject);
						ballParticle = Instantiate(plusShinePrefab, latestBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;
						ballParticle.transform.SetParent(latestBallComponent.transform);
					}
				}
			}
		}
	}

	/// <summary>
	/// Picks the candidate gap nearest the release point. The local selectInsertIndex shadows the
	/// field and is copied to it at the end. Candidates 100 or more units away are never chosen,
	/// and an empty ring gives index 0 at Vector3.zero.
	/// </summary>
	public void CalculateSelectMoveDestination()
	{
		float mindistance = 100.0f;
		float tempdistance = 0.0f;
		Vector3 tempdestination = Vector3.zero;
		int selectInsertIndex = 0;
		for (int i = 0; i < currentBallNumer; i++) {
			tempdistance = Vector3.Distance (mouseUpPosition, candidatePosition [i]);
			if(tempdistance < mindistance)
			{
				mindistance = tempdistance;
				tempdestination = candidatePosition [i];
				selectInsertIndex = i;
			}
		}
		selectMoveDestination = tempdestination;
		this.selectInsertIndex = selectInsertIndex;
	}

	/// <summary>
	/// Finds the ring ball nearest the release and succeeds only when the release falls within that
	/// ball's ballRadius; the field selectRemoveIndex changes only on success.
	/// </summary>
	public bool MinuSelectMoveDetection()
	{
		float mindistance = 100.0f;
		float tempdistance = 0.0f;
		int selectRemoveIndex = 0;
		for (int i = 0; i < currentBallNumer; i++) {
			tempdistance = Vector3.Distance (mouseUpPosition, ballArray[i].transform.position);
			if(tempdistance < mindistance)
			{
				mindistance = tempdistance;
				selectRemoveIndex = i;
			}
		}
		if(mindistance <= ballArray[selectRemoveIndex].ballRadius)
		{
			this.selectRemoveIndex = selectRemoveIndex;
			return true;
		}
		else
		{
			return false;
		}
	}


	/// <summary>
	/// Gives every ring ball except centralIndex a target angle 360 / n apart from the centre ball
	/// in list order, and the shorter way to turn there. Example: n = 4 with centre index 1 at 100
	/// degrees: ball 3 targets 280 and from 250 turns 30 with direction 1. Ball 0 targets 10; from
	/// 350 the 340-degree gap exceeds 181, so it turns 360 + 10 - 350 = 20 with direction 1.
	/// </summary>
	public void BallPositionAdjust(int centralIndex)
	{
		for(int i = 0;i < currentBallNumer; i++)
		{
			if(i!=centralIndex)
			{
				// Targets are not wrapped into 0 to 360, so they can be negative or above 360; the
				// 181-degree tests choose the wrap-around path in those cases.
				ballArray[i].BallAngleOffsetAfterAdjust = ballArray[centralIndex].BallAngleOffset + (i - centralIndex) * (360.0f / currentBallNumer);
				if(ballArray[i].BallAngleOffsetAfterAdjust >= ballArray[i].BallAngleOffset)
				{
					if(ballArray[i].BallAngleOffsetAfterAdjust - ballArray[i].BallAngleOffset > 181.0f)
					{
						ballArray[i].adjustMoveDirection = 0;
						ballArray[i].adjustMoveTotalAngle = 360.0f + ballArray[i].BallAngleOffset - ballArray[i].BallAngleOffsetAfterAdjust;
					}
					else
					{
						ballArray[i].adjustMoveDirection = 1;
						ballArray[i].adjustMoveTotalAngle = ballArray[i].BallAngleOffsetAfterAdjust - ballArray[i].BallAngleOffset;
					}
				}
				if(ballArray[i].BallAngleOffsetAfterAdjust < ballArray[i].BallAngleOffset)
				{
					if(ballArray[i].BallAngleOffset - ballArray[i].BallAngleOffsetAfterAdjust > 181.0f)
					{
						ballArray[i].adjustMoveDirection = 1;	
						ballArray[i].adjustMoveTotalAngle = 360.0f + ballArray[i].BallAngleOffsetAfterAdjust - ballArray[i].BallAngleOffset;
					}
					else
					{
						ballArray[i].adjustMoveDirection = 0;
						ballArray[i].adjustMoveTotalAngle = ballArray[i].BallAngleOffset -ballArray[i].BallAngleOffsetAfterAdjust;
					}
				}
                // Speed is five times the angle to cover, so every ball finishes in the same time
                // whatever its distance.
                ballArray[i].adjustMoveAngleSpeed = ballArray[i].adjustMoveTotalAngle * 5.0f;
				ballArray[i].adjustMoving = true;
			}

		}
	}
	
	/// <summary>
	/// One step of a plus-ball merge chain. At layer 0 it finds the first plus ball whose two
	/// neighbours are number balls of equal value; at later layers it rechecks the neighbours of
	/// that same centre ball. A found pair is set turning toward the centre, and
	/// CombineCompleteOnce applies it and schedules the next call here. When a later layer finds no
	/// pair the chain closes; when layer 0 finds none, the turn ends.
	/// </summary>
	public void BallCombineByPlus()
	{
		bool combineExist = false;
		int centralIndex = 0;

		if(combineLayer==0)
		{

			for(int i = 0; i < currentBallNumer; i++)
			{
				// Neighbours are read as i - 1 and i + 1 through BallArray's indexer, including at
				// i = 0 and at the last index.
				if (ballArray [i].BallTypeState == 1 && ballArray [i].PropertyIndex == 0 && 
					currentBallNumer >= 3 && ballArray [i - 1].BallTypeState == 0 && ballArray [i + 1].BallTypeState == 0 && ballArray [i - 1].FigureValue == ballArray [i + 1].FigureValue) {
					combineExist = true;
					combinedBallNumer = 0;
					combineCentralBallComponent = ballArray [i];
					firstBallWillCombine = ballArray [i - 1];
					secondBallWillCombine = ballArray [i + 1];

					// The layer 0 value is the neighbours' value plus one; for example, two 3s
					// around a plus make a 4.
					combineCentralBallValue = firstBallWillCombine.FigureValue + 1;

					// Looks one ring further out: if the next pair also holds the same value, the
					// next step is scheduled after 0.1 s instead of 0.4 s.
					if (currentBallNumer >= 5 && ballArray [i - 2].BallTypeState == 0&& ballArray [i + 2].BallTypeState == 0 && 
						ballArray [i - 2].FigureValue == ballArray [i + 2].FigureValue && ballArray [i - 2].FigureValue == ballArray [i - 1].FigureValue) {
						quickCombineExist = true;
					} else {
						quickCombineExist = false;
					}
					break;
				}
			}
		}

		else
		{			
			centralIndex = ballArray.IndexOf(combineCentralBallComponent);

			if (currentBallNumer>=3&&ballArray [centralIndex - 1].BallTypeState == 0 && ballArray [centralIndex + 1].BallTypeState == 0 && 
				ballArray [centralIndex - 1].FigureValue == ballArray [centralIndex + 1].FigureValue) {
				combineExist = true;
				combinedBallNumer = 0;
				firstBallWillCombine = ballArray [centralIndex - 1];
				secondBallWillCombine = ballArray [centralIndex + 1];
				// Later layers build on the centre's current value, which CombineCompleteOnce set.
				combineCentralBallValue = combineCentralBallComponent.FigureValue + 1;

				if (currentBallNumer >= 5 && ballArray [centralIndex - 2].BallTypeState == 0&& ballArray [centralIndex + 2].BallTypeState == 0 && 
					ballArray [centralIndex - 2].FigureValue == ballArray [centralIndex + 2].FigureValue && ballArray [centralIndex - 2].FigureValue == ballArray [centralIndex - 1].FigureValue) {
					quickCombineExist = true;
				} else {
					quickCombineExist = false;
				}
			}
		
			else {
				// Closing the chain: the plus shine is dropped and the centre becomes a number
				// ball.
				if(combineCentralBallComponent.transform.childCount>0)
				{
					Destroy(combineCentralBallComponent.transform.GetChild(0).gameObject);
				}
				combineCentralBallComponent.BallTypeState = 0;
				currentPlusNumer--;
                // Example: scoreRate 1.2 and final value 5 after 2 layers give (int)(1.2 * 5 * (5
                // + 4)) = 54.
                MyClass.score += (int)(scoreRate*combineCentralBallValue*(combineCentralBallValue + 2 * combineLayer));
				scoreText.text = MyClass.score.ToString ();
				
				// currentMaxBallValue was last set by GetMaxBallValue before this chain, so
				// passing it plays clip 13.
				if(combineCentralBallComponent.FigureValue>currentMaxBallValue)
				{
					MyClass.AudioPlay (audioPlayer1, MyClass.AudioClipResources [13], MyClass.soundEnable);
				}
				
				if(unlockEndIndex>unlockStartIndex)
				{
					// popRateEnable records whether reward 1 is among those this chain unlocked.
					rewardUnlockIndex = unlockStartIndex;
					if(unlockStartIndex<=1&&unlockEndIndex>1)
					{
						popRateEnable=true;
					}
					else
					{
						popRateEnable=false;
					}
					rewardMenuImage1.SetActive(true);
					rewardMenuImage2.SetActive(true);	
				}

				if(currentBallNumer>1)
				{
					// ballCombineCompleted is set only once no plus balls remain; the ring then
					// re-spaces around the merged ball.
					if(currentPlusNumer==0)
					{
						ballCombineCompleted = true;
					}
					adjustedBallNumer = 0;
					BallPositionAdjust(centralIndex);
				}
				else
				{
					// With one ball or none there is nothing to re-space; a minus central ball is
					// swapped for a number ball, and clicks are re-enabled here.
					RefreshCandidatePosition();
					if(latestBallComponent.BallTypeState==1&&latestBallComponent.PropertyIndex==1)
					{
						latestBallComponent.BallTypeState = 0;
						latestBallComponent.FigureValue = CalculateCentralBallValue();
						latestBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.BallSpriteResources[latestBallComponent.FigureValue];
						indicateCircleImage.color = ballColor[latestBallComponent.FigureValue];
						outlineGreyCircle.color = ballColorSemitransparent [latestBallComponent.FigureValue];
						indicatePointer.color = ballColorSemitransparent [latestBallComponent.FigureValue];
					}
					indicateCircleImage.transform.eulerAngles=Vector3.zero;
					indicateCircleImage.fillAmount=0.0f;
					circleClickEnable = true;
				}

			}

		}

		if(combineExist)
		{
			// The first ball turns in direction 1 and the second in direction 0, closing on the
			// centre from both sides.
			firstBallWillCombine.combineMoveDirection = 1;
			firstBallWillCombine.combineMoveTotalAngle = (combineLayer + 1) * combineBaseAngle;
			firstBallWillCombine.combineMoving = true;
			
			secondBallWillCombine.combineMoveDirection = 0;
			secondBallWillCombine.combineMoveTotalAngle = (combineLayer + 1) * combineBaseAngle;
			secondBallWillCombine.combineMoving = true;
		}
		// No merge at layer 0 ends the turn: save, refresh the hint arc and gaps, re-enable
		// clicks, and end the round if the ring is full.
		if(!combineExist&&combineLayer==0)
		{
			AutoSave();
			CalculateMaxCombinableArea();
			RefreshCandidatePosition();
			circleClickEnable = true;
			ballCombineCompleted = false;

			if(currentBallNumer==MyClass.maxAllowedBallNumer)
			{
				GameDefeat();
			}

		}
	}

	/// <summary>
	/// Continuous-ball chain centred at centralIndex: it performs exactly
	/// totalCombineLayerByContinous pair merges without checking the neighbours' types. Each merge
	/// gives the centre baseBallValueByContinous + 1 + combineLayer; for example, base 4 with 3
	/// layers gives 5, then 6, then 7. The neighbours are always at ±1, because each merge removes
	/// the previous pair.
	/// </summary>
	public void BallCombineByContinous(int centralIndex)
	{
		bool combineExistTemp = false;
		if(combineLayer<totalCombineLayerByContinous)
		{
			combineExistTemp = true;
			combinedBallNumer = 0;
			combineCentralBallComponent = ballArray [centralIndex];
			firstBallWillCombine = ballArray [centralIndex - 1];
			secondBallWillCombine = ballArray [centralIndex + 1];
			combineCentralBallValue = baseBallValueByContinous + 1 + combineLayer;
		}
		else
		{
			if(combineCentralBallComponent.transform.childCount>0)
			{
				Destroy(combineCentralBallComponent.transform.GetChild(0).gameObject);
			}
			ballCombineByContinousExist=false;
			combineCentralBallComponent.BallTypeState = 0;
            // Scored with combineLayer at its final count; for example, 7 after 3 layers at rate
            // 1.0 scores 7 * (7 + 6) = 91.
            MyClass.score += (int)(scoreRate*combineCentralBallValue*(combineCentralBallValue + 2 * combineLayer));
			scoreText.text = MyClass.score.ToString ();
			
			if(combineCentralBallComponent.FigureValue>currentMaxBallValue)
			{
				MyClass.AudioPlay (audioPlayer1, MyClass.AudioClipResources [13], MyClass.soundEnable);
			}
			
			if(unlockEndIndex>unlockStartIndex)
			{
				rewardUnlockIndex = unlockStartIndex;		
				if(unlockStartIndex<=1&&unlockEndIndex>1)
				{
					popRateEnable=true;
				}
				else
				{
					popRateEnable=false;
				}
				rewardMenuImage1.SetActive(true);
				rewardMenuImage2.SetActive(true);	
			}

			if(currentBallNumer>1)
			{
				adjustedBallNumer = 0;
				BallPositionAdjust(centralIndex);
			}
			else
			{
				RefreshCandidatePosition();
				if(latestBallComponent.BallTypeState==1&&latestBallComponent.PropertyIndex==1)
				{
					latestBallComponent.BallTypeState = 0;
					latestBallComponent.FigureValue = CalculateCentralBallValue();
					latestBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.BallSpriteResources[latestBallComponent.FigureValue];
					indicateCircleImage.color = ballColor[latestBallComponent.FigureValue];
					outlineGreyCircle.color = ballColorSemitransparent [latestBallComponent.FigureValue];
					indicatePointer.color = ballColorSemitransparent [latestBallComponent.FigureValue];
				}
				indicateCircleImage.transform.eulerAngles=Vector3.zero;
				indicateCircleImage.fillAmount=0.0f;
				circleClickEnable = true;
			}	
		}

		if(combineExistTemp)
		{
			firstBallWillCombine.combineMoveDirection = 1;
			firstBallWillCombine.combineMoveTotalAngle = (combineLayer + 1) * combineBaseAngle;
			firstBallWillCombine.combineMoving = true;
			
			secondBallWillCombine.combineMoveDirection = 0;
			secondBallWillCombine.combineMoveTotalAngle = (combineLayer + 1) * combineBaseAngle;
			secondBallWillCombine.combineMoving = true;
		}
	}

	/// <summary>
	/// Layers available are (n - 1) / 2, capped at 5: 8 balls give 3 and 11 or more give 5. The
	/// first continuous ball in the ring is recorded. The base value comes from the nearest
	/// distance holding a number ball on either side, taking the larger; a plus at -1 and a 4 at +1
	/// give base 4.
	/// </summary>
	public void CalculateTotalLayerByContinous()
	{
		if(currentBallNumer>=11)
		{
			totalCombineLayerByContinous = 5;
		}
		else
		{
			totalCombineLayerByContinous = (currentBallNumer-1)/2;
		}

		if(totalCombineLayerByContinous>0)
		{ 
			int tempEndContinousPropertyBallComponentIndex=0;
			int tempBaseBallValueByContinous = 0;

			for (int i = 0; i < currentBallNumer; i++) {
				if (ballArray [i].BallTypeState == 1 && ballArray [i].PropertyIndex == 3) {
					latestContinousPropertyBallComponent = ballArray[i];
					tempEndContinousPropertyBallComponentIndex = i;
					ballCombineByContinousExist = true;
					break;
				}
			}	

			if (ballCombineByContinousExist) {
				for (int i = 1; i <= totalCombineLayerByContinous; i++) {
					if (ballArray [tempEndContinousPropertyBallComponentIndex - i].BallTypeState == 0 && 
						ballArray [tempEndContinousPropertyBallComponentIndex - i].FigureValue > tempBaseBallValueByContinous) {
						tempBaseBallValueByContinous = ballArray [tempEndContinousPropertyBallComponentIndex - i].FigureValue;
					}
					if (ballArray [tempEndContinousPropertyBallComponentIndex + i].BallTypeState == 0 && 
						ballArray [tempEndContinousPropertyBallComponentIndex + i].FigureValue > tempBaseBallValueByContinous) {
						tempBaseBallValueByContinous = ballArray [tempEndContinousPropertyBallComponentIndex + i].FigureValue;
					}
					if (tempBaseBallValueByContinous > 0) {
						break;
					}
				}
				baseBallValueByContinous = tempBaseBallValueByContinous;

				indicateCircleImage.transform.eulerAngles=Vector3.zero;
				indicateCircleImage.fillAmount=0.0f;
				// The hint arc covers the 2 * layers balls around the continuous ball: 3 layers
				// among 8 balls fill 6/8, rotated to centre on that ball. When the merge would
				// take every other ball, the whole circle fills.
				if(totalCombineLayerByContinous*2+1<currentBallNumer)
				{
					indicateCircleImage.fillAmount = (float)(totalCombineLayerByContinous*2)/currentBallNumer;
					indicateCircleImage.transform.eulerAngles=Vector3.forward * (ballArray[tempEndContinousPropertyBallComponentIndex].BallAngleOffset-180.0f*indicateCircleImage.fillAmount);
				}
				if(totalCombineLayerByContinous*2+1==currentBallNumer)
				{
					indicateCircleImage.fillAmount=1.0f;
				}
			}
		}
	}

	/// <summary>
	/// Applies one pair merge: the centre takes combineCentralBallValue, the pair is removed and
	/// destroyed, combineLayer grows, and rewards and spawn rates are recomputed. The chain then
	/// wins, continues according to the centre ball's property, or stops. Both chain kinds come
	/// through here.
	/// </summary>
	public void CombineCompleteOnce()
	{
		int i = 0;
		int tempCount = 0;

		combineCentralBallComponent.FigureValue = combineCentralBallValue;
		combineCentralBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.BallSpriteResources[combineCentralBallValue];
		combineCentralBallComponent.GetComponent<Animator>().SetTrigger("Zoom"); 

		explosionParticle = Instantiate(explosionPrefab, combineCentralBallComponent.transform.position+Vector3.back*0.5f, Quaternion.identity) as GameObject;

        // Both particle layers take the new value's colour.
        explosionParticle.GetComponent<ParticleSystem>().startColor = ballColor[combineCentralBallValue];
        explosionParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = ballColor[combineCentralBallValue];

        combinedBallNumer = 0;

		// A plus ball can be in the pair only in a continuous chain, whose pairs are not
		// type-checked; the plus count stays in step.
		if(firstBallWillCombine.BallTypeState==1&&firstBallWillCombine.PropertyIndex==0)
		{
			currentPlusNumer--;
		}
		if(secondBallWillCombine.BallTypeState==1&&secondBallWillCombine.PropertyIndex==0)
		{
			currentPlusNumer--;
		}
		
		// Removing the pair shifts the list, so the next layer's neighbours sit at ±1 of the
		// centre.
		ballArray.Remove(firstBallWillCombine);
		ballArray.Remove(secondBallWillCombine);

		Destroy(firstBallWillCombine.gameObject);
		Destroy(secondBallWillCombine.gameObject);
		
		currentBallNumer -= 2;
		combineLayer++;
		// The clip index equals the new layer, so clips 1, 2 and so on play as the chain deepens.
		MyClass.AudioPlay (audioPlayer2, MyClass.AudioClipResources [combineLayer], MyClass.soundEnable);

		if (combineLayer == 1)
		{
			// On the first merge of a chain, records the first locked reward for comparison with
			// unlockEndIndex.
			for(i = 0; i < MyClass.rewardCount; i++)
			{
				if(MyClass.rewardUnlockState[i] == 0)
				{
					break;
				}
			}
			unlockStartIndex = i;

		}
		// Rewards unlock in order by value reached: reward i needs 2i + 11, so reaching 13 unlocks
		// rewards 0 and 1. The loop stops at the first threshold not met.
		for(i = 0; i < MyClass.rewardCount; i++)
		{
			if(combineCentralBallValue >= i * 2 + 11)
			{
				MyClass.rewardUnlockState[i] = 1; 
			}
			else
			{
				break;
			}
		}
		// Once currentContinousNumer reaches maxAllowedContinousNumber, the continuous spawn
		// chance is multiplied by 0.
		if(currentContinousNumer < MyClass.maxAllowedContinousNumber)
		{
			tempCount = 1;
		}
		else
		{
			tempCount = 0;
		}
		// Rebuilt here so that unlocks from this merge take effect on the next spawn.
		scoreRate = 1.0f + 0.2f * MyClass.rewardUnlockState[1] + 0.8f * MyClass.rewardUnlockState[5];
		upperRandomStep = new int[] {6 - MyClass.rewardUnlockState[4], 16, 31, 41};
		propertyRefreshProbability = new int[] {100, 30 + 20 * MyClass.rewardUnlockState[0], 
			10 + 20 * MyClass.rewardUnlockState[2], 10*MyClass.rewardUnlockState[3]*tempCount};

		for(i = 0; i < MyClass.rewardCount; i++)
		{
			if(MyClass.rewardUnlockState[i] == 0)
			{
				break;
			}
		}
		unlockEndIndex = i;
		// Reaching winTargetBallValue scores at once and ends the round. Otherwise a continuous
		// centre calls BallCombineByContinous right away and a plus centre reschedules
		// BallCombineByPlus.
		if (combineCentralBallValue == MyClass.winTargetBallValue) {

			MyClass.score += (int)(scoreRate*combineCentralBallValue*(combineCentralBallValue + 2 * combineLayer));
			scoreText.text = MyClass.score.ToString ();
			GameWin ();
		} else {
			if (combineCentralBallComponent.BallTypeState == 1 && combineCentralBallComponent.PropertyIndex == 3) {
				BallCombineByContinous (ballArray.IndexOf (combineCentralBallComponent));
			}
			if (combineCentralBallComponent.BallTypeState == 1 && combineCentralBallComponent.PropertyIndex == 0) {
				if (quickCombineExist) {
					Invoke ("BallCombineByPlus", 0.1f);
				} else {
					Invoke ("BallCombineByPlus", 0.4f);
				}
			}
		}
	}

	public void GameDefeat()
	{
		// Ends the round as a loss. It disables clicks, clears autoSaveEnable so the next Start
		// deals a new round, records a better score as bestScore and passes it to
		// AndroidSDK.reporScore, shows the result panel and starts the ring retreating.
		MyClass.gameState = GameState.Defeat;

		StopParticleOfPlus ();

		Instantiate (fragmentFallPrefab, fragmentFallPrefab.transform.position, fragmentFallPrefab.transform.rotation);
        MyClass.AudioPlay (audioPlayer1, MyClass.AudioClipResources [10], MyClass.soundEnable);
		circleClickEnable = false;
		MyClass.autoSaveEnable = 0;
		if (MyClass.score > MyClass.bestScore)
		{
			MyClass.bestScore = MyClass.score;

			AndroidSDK.reporScore(MyClass.bestScore,0);
		}

		AndroidSDK.ScreenShot();

		// While SdkToU3d.GetIfRate is false and the prompt is allowed today, each finished round
		// is counted; reaching popRateTargetPlayedNumber resets the count and disallows the prompt
		// for the rest of the day.
		if(!SdkToU3d.GetIfRate())
		{
			if(MyClass.popRateEnableToday == 1)
			{
				MyClass.playedNumerToday++;
				if(MyClass.playedNumerToday == MyClass.popRateTargetPlayedNumber)
				{
					MyClass.playedNumerToday = 0;
					MyClass.popRateEnableToday = 0;
				}
			}
		}
		accountInterfaceImage.SetActive (true);
		
		bestScoreText.text = MyClass.bestScore.ToString ();
		indicateCircleImage.gameObject.SetActive(false);
		outlineGreyCircle.gameObject.SetActive(false);
		AccountBallRetreat ();
	}
	
	public void GameWin()
	{
		// Same ending as GameDefeat for a win; it also clears the hint arc but leaves
		// circleClickEnable unchanged.
		MyClass.gameState = GameState.Win;

		StopParticleOfPlus ();

		Instantiate (fragmentFallPrefab, fragmentFallPrefab.transform.position, fragmentFallPrefab.transform.rotation);
		MyClass.AudioPlay (audioPlayer1, MyClass.AudioClipResources [10], MyClass.soundEnable);
		indicateCircleImage.transform.eulerAngles=Vector3.zero;
		indicateCircleImage.fillAmount=0.0f;
		
		MyClass.autoSaveEnable=0;
		if (MyClass.score > MyClass.bestScore)
		{
			MyClass.bestScore = MyClass.score;

			AndroidSDK.reporScore(MyClass.bestScore,0);
		}

		AndroidSDK.ScreenShot();

		if(!SdkToU3d.GetIfRate())
		{
			if(MyClass.popRateEnableToday == 1)
			{
				MyClass.playedNumerToday++;
				if(MyClass.playedNumerToday == MyClass.popRateTargetPlayedNumber)
				{
					MyClass.playedNumerToday = 0;
					MyClass.popRateEnableToday = 0;
				}
			}
		}
		accountInterfaceImage.SetActive (true);

		bestScoreText.text = MyClass.bestScore.ToString ();
		indicateCircleImage.gameObject.SetActive(false);
		outlineGreyCircle.gameObject.SetActive(false);

		AccountBallRetreat ();
	}
	
	/// <summary>
	/// Draws the hint arc for the longest symmetric run. For each gap between ball i and i + 1, it
	/// counts matching number pairs (i - j with i + 1 + j) outward until a mismatch or half the
	/// ring, adding 2 per pair, and the later gap wins ties. Example: 6 balls with two matching
	/// pairs around a gap give length 4 and fill (4 - 1) / 6 = 0.5, rotated back 90 degrees so the
	/// arc centres on the gap.
	/// </summary>
	public void CalculateMaxCombinableArea()
	{
		if(currentBallNumer>=2)
		{
			int maxlength = 0;
			int curlength = 0;
			int j;
			float tempBallAngleOffset;
			float maxlengthangle = 0.0f;
			
			for(int i = 0; i < currentBallNumer; i++)
			{
				curlength=0;
				tempBallAngleOffset = ballArray[i].BallAngleOffset + (180.0f/currentBallNumer);
				// Wraps the gap angle back into 0 to 360.
				if(tempBallAngleOffset >= 360.0f)
				{
					tempBallAngleOffset = tempBallAngleOffset - 360.0f;
				}
				
				for(j = 0; j < currentBallNumer/2; j++)
				{	
					if(ballArray[i-j].BallTypeState == 0 && ballArray[i+1+j].BallTypeState == 0 && 
						ballArray[i-j].FigureValue == ballArray[i+1+j].FigureValue)
					{
						curlength = curlength + 2;
					}
					else
					{
						if(curlength>=maxlength)
						{
							maxlength=curlength;
							maxlengthangle = tempBallAngleOffset;
						}
						break;
					}
				}
				// A run that reached half the ring with no mismatch never took the break branch,
				// so it is recorded here.
				if(j==currentBallNumer/2&&curlength>=maxlength)
				{
					maxlength=curlength;
					maxlengthangle = tempBallAngleOffset;
				}
			}

			indicateCircleImage.transform.eulerAngles=Vector3.zero;
			indicateCircleImage.fillAmount=0.0f;
			if(maxlength>0)
			{

				if(maxlength<currentBallNumer)
				{
					indicateCircleImage.fillAmount = (float)(maxlength-1)/currentBallNumer;
					indicateCircleImage.transform.eulerAngles=Vector3.forward * (maxlengthangle-180.0f*indicateCircleImage.fillAmount);
				}
				if(maxlength==currentBallNumer)
				{
					indicateCircleImage.fillAmount=1.0f;
				}
			}

		}
	}

	public void AutoSave()
	{
		// Writes the ring and central ball under index-suffixed keys that Start reads back. Keys
		// from earlier, larger rings are left in place, but Start reads only currentBallNumer of
		// them.
		PlayerPrefs.SetInt("score",MyClass.score);
		PlayerPrefs.SetInt("currentBallNumer", currentBallNumer);
		PlayerPrefs.SetInt("currentPlusNumer", currentPlusNumer);
		for(int i = 0; i < currentBallNumer; i++)
		{
			PlayerPrefs.SetInt("BallTypeState" + i, ballArray[i].BallTypeState);
			PlayerPrefs.SetInt("FigureValue" + i, ballArray[i].FigureValue);
			PlayerPrefs.SetInt("PropertyIndex" + i, ballArray[i].PropertyIndex);
			PlayerPrefs.SetFloat("BallAngleOffset" + i, ballArray[i].BallAngleOffset);
		}
		PlayerPrefs.SetInt("CentralBallTypeState", latestBallComponent.BallTypeState);
		PlayerPrefs.SetInt("CentralBallFigureValue", latestBallComponent.FigureValue);
		PlayerPrefs.SetInt("CentralBallPropertyIndex", latestBallComponent.PropertyIndex);
	}

	public void StopParticleOfPlus()
	{
		// Removes the shine child from each plus ball in the ring and from a plus central ball.
		for (int i = 0; i < currentBallNumer; i++) {
			if (ballArray [i].BallTypeState==1&&ballArray [i].PropertyIndex == 0&&ballArray [i].transform.childCount > 0) {
				Destroy(ballArray[i].transform.GetChild(0).gameObject);
			}
		}
		if (latestBallComponent.BallTypeState==1&&latestBallComponent.PropertyIndex == 0) {
			Destroy(latestBallComponent.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Draws the turns until the next plus. Locked (0): 1 to 6 with 8, 14, 28, 28, 14 and 8
	/// percent. Unlocked (1): 1 to 5 with 8, 14, 20, 26 and 32 percent. Any other unlockState
	/// returns 0.
	/// </summary>
	public int CalculateNextStepForPlus(int unlockState)
	{
		int tempStep = 0;
		int i = UnityEngine.Random.Range (0, 100);
		if(unlockState == 0)
		{
			if(i < 8)
			{
				tempStep = 1;
			}
			else if(i < 22)
			{
				tempStep = 2;
			}
			else if(i < 50)
			{
				tempStep = 3;
			}
			else if(i < 78)
			{
				tempStep = 4;
			}
			else if(i < 92)
			{
				tempStep = 5;
			}
			else
			{
				tempStep = 6;
			}
		}
		if(unlockState == 1)
		{
			if(i < 8)
			{
				tempStep = 1;
			}
			else if(i < 22)
			{
				tempStep = 2;
			}
			else if(i < 42)
			{
				tempStep = 3;
			}
			else if(i < 68)
			{
				tempStep = 4;
			}
			else
			{
				tempStep = 5;
			}
		}
		return tempStep;
	}

	public void AccountBallRetreat()
	{
		// Pulls one random ring ball to the centre and re-spaces the rest around the ball before
		// its slot; with no balls left, no adjust runs.
		selectRemoveIndex = UnityEngine.Random.Range (0, currentBallNumer);
		ballArray[selectRemoveIndex].retreatMoving = true;
		retreatBallComponent = ballArray[selectRemoveIndex];
		selectMoveEnd = false;
		iTween.MoveTo(ballArray[selectRemoveIndex].gameObject,iTween.Hash("easetype", iTween.EaseType.linear, "time", 0.2f,"position",Vector3.zero,
			"oncomplete","AccountBallRetreatMoveEnd"));
		// Removes by index, unlike the Remove calls elsewhere, which take the component.
		ballArray.RemoveAt(selectRemoveIndex);
		currentBallNumer--;
		if(currentBallNumer>0)
		{
			adjustedBallNumer=0;
			BallPositionAdjust((selectRemoveIndex - 1 + currentBallNumer) % currentBallNumer);
		}

	}
}
