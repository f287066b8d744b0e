/*
 * Runs one step of a tutorial in which numbered balls sit evenly spaced on a ring around a central
 * ball. Start builds the ring for MyClass.currentTutorialStep from hard-coded tables, then creates
 * the central ball and a tutorial sprite that marks the slot to tap. CirclePanelClickUp inserts,
 * removes or copies a ball depending on the central ball's kind, and BallPositionAdjust re-spaces
 * the ring. Merging runs as a cycle: BallCombineByPlus or BallCombineByContinous pick two
 * neighbours and start them moving, CombineCompleteOnce merges them and schedules the next layer.
 * Counters such as currentBallNumer, combineLayer and circleClickEnable are shared across all
 * these calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour 
{					
	/// <summary>
	/// Set in Awake, so the most recently awakened controller is the one reached;
	/// TutorialIndicatePointer reads candidate angles through it.
	/// </summary>
	public static TutorialController Instance;
	
	public GameObject ballPrefab;
	public GameObject tutorialSpritePrefab;
	public GameObject enterButton;
	
	public GameObject plusShinePrefab;
	public GameObject minuShinePrefab;
	public GameObject sxlShinePrefab;
	
	public GameObject explosionPrefab;
	
	public Text tutorialLevelText;
	public Text tutorialInformationText;
	
	public Image indicateCircleImage;
	public SpriteRenderer outlineGreyCircle;
	public SpriteRenderer indicateSpriteRenderer;

	/// <summary>
	/// Indexed by figure value for number balls and by MyClass.winTargetBallValue + 1 + property
	/// index for property balls, so it must cover both ranges.
	/// </summary>
	public Color[] ballColor;
	public int[] tutorialInitBallNumber;
	public int[] tutorialInitMaxValue;
	/// <summary>
	/// Filled in Start; the row for a step needs at least tutorialInitBallNumber[step] entries,
	/// because Start reads that many values.
	/// </summary>
	public int[][] tutorialInitBallValue;
	
	public int initBallNumer;
	/// <summary>
	/// Live count of balls in the ring, changed in step with every Insert and Remove on
	/// tutorialBallArray; most loops iterate up to this count, not the list size.
	/// </summary>
	public int currentBallNumer;
	/// <summary>
	/// Decremented when a plus stops combining or is absorbed in a merge; reaching zero while more
	/// than one ball remains sets ballCombineCompleted.
	/// </summary>
	public int currentPlusNumer;
	public int currentMaxBallValue;
	
	/// <summary>
	/// Gates CirclePanelClickUp; cleared when a number or plus ball is inserted or a minus ball
	/// absorbs, and set again when the combine chain or turn ends.
	/// </summary>
	public bool circleClickEnable;
	public bool ballCombineCompleted;
	public bool ballCombineByContinousExist;
	public bool selectMoveEnd;
	public bool quickCombineExist;
	
	public Vector3 selectMoveDestination;
	public int selectInsertIndex;
	public int selectRemoveIndex;
	
	/// <summary>
	/// Reset to 0 before every BallPositionAdjust call.
	/// </summary>
	public int adjustedBallNumer;
	
	public int combinedBallNumer;
	public int combineCentralBallValue;
	/// <summary>
	/// A merge moves each neighbour by (combineLayer + 1) times this angle, so outer layers travel
	/// farther.
	/// </summary>
	public float combineBaseAngle;
	/// <summary>
	/// Counts merges in the current chain; CombineCompleteOnce increments it and both combine
	/// methods read it to decide value and travel.
	/// </summary>
	public int combineLayer;
	
	public int totalCombineLayerByContinous;
	public int baseBallValueByContinous;
	
	public TutorialBall latestContinousPropertyBallComponent;
	
	/// <summary>
	/// Midpoints between each ball and the next, filled by RefreshCandidatePosition; sized to
	/// MyClass.maxAllowedBallNumer in Start.
	/// </summary>
	public Vector3[] candidatePosition;
	public float[] candidateAngle;
	
	public GameObject latestTutorialSprite;
	
	public TutorialBallArray tutorialBallArray = new TutorialBallArray();
	
	private Vector3 mouseUpPosition;
	
	/// <summary>
	/// 0 makes the central ball a number ball whose value is centralBallIndex; 1 makes it a
	/// property ball whose property index is centralBallIndex.
	/// </summary>
	private int centralBallTypeState;
	private int centralBallIndex;
	
	private float tutorialSpriteAngle;
	
	public int tutorialSpriteIndex;
	
	/// <summary>
	/// Sub-stage of tutorial step 4: 0 before the first minus turn ends, 1 after the tutorial
	/// sprite has been moved for the second.
	/// </summary>
	private int childStepForMinusProperty;
	
	private string informationString;
	
	private AudioSource audioPlayer1;
	private AudioSource audioPlayer2;
	
	private GameObject latestBall;
	private TutorialBall latestBallComponent;
	
	private TutorialBall  combineCentralBallComponent;
	private TutorialBall  firstBallWillCombine;
	private TutorialBall  secondBallWillCombine;
	
	private GameObject ballParticle;
	
	private GameObject explosionParticle;
	
	/// <summary>
	/// Fixed at 126 entries, so ballColor must not be longer or the copy loop in Start runs past
	/// the end.
	/// </summary>
	private Color[] ballColorSemitransparent = new Color[126];
	
	private void Awake () 
	{
		Application.targetFrameRate = 60;
		
		Instance = this;
		
		// Keeps input to one pointer so Input.mousePosition in the click and pointer code follows
		// a single finger.
		Input.multiTouchEnabled = false;
	}
	
	// Use this for initialization
	void Start () 
	{
		int temp = 0;
		
		MyClass.gameState = GameState.Playing;
		
		audioPlayer1 = GameObject.Find("AudioPlayer1").GetComponent<AudioSource>();
		audioPlayer2 = GameObject.Find("AudioPlayer2").GetComponent<AudioSource>();
		
		// Builds a copy of every ring colour at 0.7 alpha for the outline and indicator sprites.
		for (temp=0; temp<ballColor.Length; temp++)
		{
			Color originalColor = ballColor[temp];
			originalColor.a = 0.7f;
			ballColorSemitransparent[temp] = originalColor;
		}
		
		// One slot per possible ball, since RefreshCandidatePosition writes an entry for each ball
		// in the ring.
		candidatePosition = new Vector3[MyClass.maxAllowedBallNumer];
		candidateAngle = new float[MyClass.maxAllowedBallNumer];
		
		initBallNumer = tutorialInitBallNumber[MyClass.currentTutorialStep];
		currentBallNumer = initBallNumer;
		currentPlusNumer = 0;
		
		currentMaxBallValue = tutorialInitMaxValue[MyClass.currentTutorialStep];
		
		tutorialInitBallValue = new int[][]
		{
			new int[] {1, 2, 1, 2, 1},
			new int[] {3, 4, 4, 2, 1},
			new int[] {1, 2, 3, 3, 3, 3, 3, 3},
			new int[] {1, 2, 3, 4, 5, 5, 4, 3},
			new int[] {3, 4, 1, 2, 4},
			new int[] {3, 1, 1, 5, 2, 3, 5, 3, 1, 2, 3, 6, 5, 3, 1, 5, 2}
		};
		
		// Each ball spawns at the prefab position and tweens out to an evenly spaced angle; with 5
		// balls the offsets are 0, 72, 144, 216 and 288 degrees.
		for (temp=0; temp<initBallNumer; temp++)
		{
			latestBall = Instantiate(ballPrefab, ballPrefab.transform.position, Quaternion.identity) as GameObject;
			latestBallComponent = latestBall.GetComponent<TutorialBall>();
			latestBallComponent.BallTypeState = 0;
			latestBallComponent.BallPositionState = 0;
			latestBallComponent.FigureValue = tutorialInitBallValue[MyClass.currentTutorialStep][temp];
			latestBallComponent.BallAngleOffset = temp*(360f/initBallNumer);
			latestBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.BallSpriteResources[latestBallComponent.FigureValue];
			
			Vector3 destination = new Vector3(Mathf.Cos(latestBallComponent.BallAngleOffset*Mathf.PI/180),
								  Mathf.Sin(latestBallComponent.BallAngleOffset*Mathf.PI/180),
								  0)*MyClass.standardDistance;
								  
			tutorialBallArray.Add(latestBallComponent);
			
			// iTween sends BallInitMoveEnd to the moving ball object when the 0.2 second move
			// ends.
			iTween.MoveTo(latestBall, iTween.Hash("position", destination,"time", 0.2f, 
				"easetype", iTween.EaseType.easeOutQuad, "oncomplete", "BallInitMoveEnd"));
		}
		
		// Each step picks a central ball, a sprite angle and the slot index the sprite marks. In
		// step 0 there are 5 balls 72 degrees apart, so slot 2 lies at 144 + 36 = 180 degrees,
		// matching tutorialSpriteAngle; in step 2 the 8 balls give slot 4 at 180 + 22.5 = 202.5.
		switch (MyClass.currentTutorialStep)
		{
			case 0:
				centralBallTypeState = 0;
				centralBallIndex = 3;
				tutorialSpriteAngle = 180f;
				tutorialSpriteIndex = 2;
				informationString = "Tap between 2 Numbers to place the middle one";
				break;
				
			case 1:
				centralBallTypeState = 1;
				centralBallIndex = 0;
				tutorialSpriteAngle = 108f;
				tutorialSpriteIndex = 1;
				informationString = "A Plus combines 2 similar Numbers into the next higher one";
				break;
				
			case 2:
				centralBallTypeState = 1;
				centralBallIndex = 0;
				tutorialSpriteAngle = 202.5f;
				tutorialSpriteIndex = 4;
				informationString = "Look for symmetry in your numbers to start big chain reactions";
				break;
				
			case 3:
				centralBallTypeState = 1;
				centralBallIndex = 0;
				tutorialSpriteAngle = 202.5f;
				tutorialSpriteIndex = 4;
				informationString = "See the symmetrical pattern around the red dot? Start a chain reaction!";
				break;
			
			case 4:
				centralBallTypeState = 1;
				centralBallIndex = 1;
				tutorialSpriteAngle = 144f;
				// In step 4 the angle 144 equals ball 2's own offset, so the sprite sits on a ball
				// rather than a gap, which suits a minus that removes a ball.
				tutorialSpriteIndex = 2;
				informationString = "Use minuses to absorb and replace numbers";
				break;
				
			case 5:
				centralBallTypeState = 1;
				centralBallIndex = 3;
				tutorialSpriteAngle = 180f;
				tutorialSpriteIndex = 8;
				informationString = "The continuous elimination of 10 numbers with a ball of energy";
				break;
		}
		
		// Ball offsets are set at spawn, not at tween end, so the candidate and indicator
		// calculations below already see final angles.
		CreatNewCentralBall(centralBallTypeState, centralBallIndex);
		CreatTutorialImage(tutorialSpriteAngle, tutorialSpriteIndex);
		
		// Shows the step one-based, e.g. step 0 of 6 reads 1/6.
		tutorialLevelText.text = "TUTORIAL "+(MyClass.currentTutorialStep+1)+"/"+(MyClass.totalTutorialStep);
		tutorialInformationText.text = informationString;
		
		RefreshCandidatePosition();
		CalculateMaxCombinableArea();
		
		ballCombineCompleted = false;
		ballCombineByContinousExist = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Saves firstPlay, which CirclePanelClickUp sets to 0 on the first accepted insertion.
	/// </summary>
	void OnDisable()
	{
		PlayerPrefs.SetInt("firstPlay", MyClass.firstPlay);
	}
	
	/// <summary>
	/// Scans the first currentBallNumer balls, property balls included, for the largest
	/// FigureValue; with no balls the result is 0.
	/// </summary>
	public void GetMaxBallValue()
	{
		int temp1 = 0;
		int maxValue = 0;
		
		for (temp1=0; temp1<currentBallNumer; temp1++)
		{
			if (tutorialBallArray[temp1].FigureValue > maxValue)
			{
				maxValue = tutorialBallArray[temp1].FigureValue;
			}
		}
		
		currentMaxBallValue = maxValue;
	}
	
	/// <summary>
	/// Type 0 makes a number ball with value index; any other type makes a property ball with
	/// PropertyIndex index. The indicator colours follow: property index 1, for example, uses
	/// ballColor[winTargetBallValue + 2].
	/// </summary>
	public void CreatNewCentralBall(int type, int index)
	{
		latestBall = Instantiate(ballPrefab, ballPrefab.transform.position, Quaternion.identity) as GameObject;
		latestBallComponent = latestBall.GetComponent<TutorialBall>();
		latestBallComponent.BallTypeState = type;
		latestBallComponent.BallPositionState = 1;
		// The central ball always starts at the origin, the ring's centre.
		latestBallComponent.transform.position = Vector3.zero;
		
		if (type == 0)
		{
			latestBallComponent.FigureValue = index;
			latestBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.BallSpriteResources[index];
			
			indicateCircleImage.color = ballColor[index];
			outlineGreyCircle.color = ballColorSemitransparent[index];
			indicateSpriteRenderer.color = ballColorSemitransparent[index];
		}
		else
		{
			latestBallComponent.PropertyIndex = index;
			latestBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.PropertySpriteResources[index];
			
			if (index == 0)
			{
				// Shine effects are offset 0.5 along -z and parented to the ball so they move with
				// it; the combine code later destroys child 0 when the ball turns into a number
				// ball.
				ballParticle = Instantiate(plusShinePrefab, latestBallComponent.transform.position + Vector3.back*0.5f, Quaternion.identity) as GameObject;
				ballParticle.transform.SetParent(latestBallComponent.transform);
			}
			
			if (index == 1)
			{
				ballParticle = Instantiate(minuShinePrefab, latestBallComponent.transform.position + Vector3.back*0.5f, Quaternion.identity) as GameObject;
				ballParticle.transform.SetParent(latestBallComponent.transform);
			}
			
			// Only property indexes 0, 1 and 3 get a shine effect; index 3 also plays a sound.
			if (index == 3)
			{
				MyClass.AudioPlay(audioPlayer2, MyClass.AudioClipResources[15], MyClass.soundEnable);
				
				ballParticle = Instantiate(sxlShinePrefab, latestBallComponent.transform.position + Vector3.back*0.5f, Quaternion.identity) as GameObject;
				ballParticle.transform.SetParent(latestBallComponent.transform);
			}
			
			indicateCircleImage.color = ballColor[MyClass.winTargetBallValue + 1 + index];
			outlineGreyCircle.color = ballColorSemitransparent[MyClass.winTargetBallValue + 1 + index];
			indicateSpriteRenderer.color = ballColorSemitransparent[MyClass.winTargetBallValue + 1 + index];
		}
	}
	
	/// <summary>
	/// Places the guide sprite on the ring at the given angle and stores the slot index that
	/// CalculateSelectMoveDestination, MinuSelectMoveDetection and TutorialIndicatePointer read
	/// back.
	/// </summary>
	public void CreatTutorialImage(float angle, int index)
	{
		latestTutorialSprite = Instantiate(tutorialSpritePrefab, tutorialSpritePrefab.transform.position, Quaternion.identity) as GameObject;
		
		latestTutorialSprite.transform.position = new Vector3(Mathf.Cos(angle*Mathf.PI/180),
														 Mathf.Sin(angle*Mathf.PI/180),
														 0)*MyClass.standardDistance;
												
		latestTutorialSprite.GetComponent<TutorialSprite>().index = index;
	}
	
	/// <summary>
	/// Each candidate angle is half a spacing past its ball: with 5 balls, the ball at 72 gives
	/// 108. Angles are not wrapped, which sine and cosine tolerate.
	/// </summary>
	public void RefreshCandidatePosition()
	{
		int temp = 0;
		float tempAngle = 0;
		
		for (temp=0; temp<currentBallNumer; temp++)
		{
			tempAngle = tutorialBallArray[temp].BallAngleOffset+(180f/currentBallNumer);
			candidateAngle[temp] = tempAngle;
			candidatePosition[temp] = new Vector3(Mathf.Cos(tempAngle*Mathf.PI/180),
												  Mathf.Sin(tempAngle*Mathf.PI/180),
												  0)*MyClass.standardDistance;
		}
	}
	
	/// <summary>
	/// Acts on the release only while taps are enabled, choosing a branch by the kind of central
	/// ball held in latestBallComponent.
	/// </summary>
	public void CirclePanelClickUp()
	{
		if (circleClickEnable)
		{
			mouseUpPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Zeroes z so the bounds test works on the ring plane only.
			mouseUpPosition.z = 0;
			
			// Number balls, plus balls (0) and continuous balls (3) are inserted into the ring;
			// minus (1) and copy (2) have their own branches.
			if (latestBallComponent.BallTypeState == 0 
				|| (latestBallComponent.BallTypeState == 1 && latestBallComponent.PropertyIndex == 0)
				|| (latestBallComponent.BallTypeState == 1 && latestBallComponent.PropertyIndex == 3))
			{
				// Any release inside the 10 by 10 square around the origin counts; the insertion
				// slot comes from the tutorial sprite, not from where the tap landed.
				if (Mathf.Abs(mouseUpPosition.x) <= 5f 
					&& Mathf.Abs(mouseUpPosition.y) <= 5f)
				{
					MyClass.firstPlay = 0;
					
					circleClickEnable = false;
					
					CalculateSelectMoveDestination();
					
					latestBallComponent.selectMoving = true;
					selectMoveEnd = false;
					
					iTween.MoveTo(latestBall, iTween.Hash("position", selectMoveDestination,"time", 0.2f, 
						"easetype", iTween.EaseType.easeOutQuad, "oncomplete", "BallSelectMoveEnd"));
						
					// Uses the count before the increment, so the new ball sits half a spacing
					// after its neighbour: 5 balls with ball 2 at 144 gives 180.
					latestBallComponent.BallAngleOffset = 
							tutorialBallArray[selectInsertIndex].BallAngleOffset+(180f/currentBallNumer);
					
					// The modulo turns an insertion after the last ball into index 0.
					tutorialBallArray.Insert((selectInsertIndex+1)%currentBallNumer, latestBallComponent);
					currentBallNumer++;
					
					// Must run after the count update because it scans the ring that now contains
					// the new ball.
					CalculateTotalLayerByContinous();
					
					adjustedBallNumer = 0;
					// Re-spaces every other ball around the new ball, which stays at its computed
					// angle.
					BallPositionAdjust(tutorialBallArray.IndexOf(latestBallComponent));
					
					// The next central ball is always a number ball of value 1; this overwrites
					// latestBall, so it has to come after every use of the inserted ball.
					CreatNewCentralBall(0, 1);
				}
			}
			else if (latestBallComponent.BallTypeState == 1 && latestBallComponent.PropertyIndex == 1)
			{
				if (MinuSelectMoveDetection())
				{
					circleClickEnable = false;
					
					tutorialBallArray[selectRemoveIndex].retreatMoving = true;
					selectMoveEnd = false;
					
					MyClass.AudioPlay(audioPlayer1, MyClass.AudioClipResources[12], MyClass.soundEnable);
					
					iTween.MoveTo(tutorialBallArray[selectRemoveIndex].gameObject, 
									iTween.Hash("position", Vector3.zero,"time", 0.2f, "easetype", 
									iTween.EaseType.easeOutQuad, "oncomplete", "BallRetreatMoveEnd"));
					
					// The minus ball is destroyed and the absorbed ball becomes the central ball,
					// so the next tap places it.
					Destroy(latestBall);
					
					latestBall = tutorialBallArray[selectRemoveIndex].gameObject;
					latestBallComponent = latestBall.GetComponent<TutorialBall>();
					
					tutorialBallArray.Remove(latestBallComponent);
					
					currentBallNumer--;
					
					adjustedBallNumer = 0;
					// Re-spaces around the ball that preceded the removed one; adding the count
					// keeps the index non-negative, so removing index 0 from 4 remaining gives (0
					// - 1 + 4) % 4 = 3.
					BallPositionAdjust((selectRemoveIndex-1+currentBallNumer)%currentBallNumer);
				}
			}
			else if (latestBallComponent.BallTypeState == 1 && latestBallComponent.PropertyIndex == 2)
			{
				// A copy ball takes the marked ball's type, value, property and sprite while the
				// ring stays unchanged and taps stay enabled.
				if (MinuSelectMoveDetection())
				{
					latestBallComponent.BallTypeState = tutorialBallArray[selectRemoveIndex].BallTypeState;
					latestBallComponent.FigureValue = tutorialBallArray[selectRemoveIndex].FigureValue;
					latestBallComponent.PropertyIndex = tutorialBallArray[selectRemoveIndex].PropertyIndex;
					
					latestBallComponent.GetComponent<SpriteRenderer>().sprite 
						= tutorialBallArray[selectRemoveIndex].GetComponent<SpriteRenderer>().sprite;
				}
			
			}
		}
	}
	
	public void CalculateSelectMoveDestination()
	{
		selectMoveDestination = latestTutorialSprite.transform.position;
		selectInsertIndex = latestTutorialSprite.GetComponent<TutorialSprite>().index;
	}
	
	/// <summary>
	/// Stores the sprite's slot index as the removal target and returns true, so the minus and copy
	/// branches always proceed when taps are enabled.
	/// </summary>
	public bool MinuSelectMoveDetection()
	{
		selectRemoveIndex = latestTutorialSprite.GetComponent<TutorialSprite>().index;
		
		return true;
	}
	
	/// <summary>
	/// Gives every ball except the anchor a target angle spaced around the anchor's offset, then
	/// picks the shorter way round. Example: offset 10, target 340 differs by 330, more than 181,
	/// so direction 0 moves 360 + 10 - 340 = 30 degrees.
	/// </summary>
	public void BallPositionAdjust(int centralIndex)
	{
		int temp = 0;
		
		for (temp=0; temp<currentBallNumer; temp++)
		{
			if (temp != centralIndex)
			{
				// Targets are not wrapped and can be negative or above 360 when temp is below or
				// far above centralIndex.
				tutorialBallArray[temp].BallAngleOffsetAfterAdjust = 
							tutorialBallArray[centralIndex].BallAngleOffset+(temp-centralIndex)*(360f/currentBallNumer);
				
				if (tutorialBallArray[temp].BallAngleOffsetAfterAdjust >= tutorialBallArray[temp].BallAngleOffset)
				{
					if (tutorialBallArray[temp].BallAngleOffsetAfterAdjust-tutorialBallArray[temp].BallAngleOffset > 181f)
					{
						tutorialBallArray[temp].adjustMoveDirection = 0;
						tutorialBallArray[temp].adjustMoveTotalAngle = 360f + tutorialBallArray[temp].BallAngleOffset - tutorialBallArray[temp].BallAngleOffsetAfterAdjust;
					}
					else
					{
						tutorialBallArray[temp].adjustMoveDirection = 1;
						tutorialBallArray[temp].adjustMoveTotalAngle = tutorialBallArray[temp].BallAngleOffsetAfterAdjust - tutorialBallArray[temp].BallAngleOffset;
					}
				}
				
				if (tutorialBallArray[temp].BallAngleOffsetAfterAdjust < tutorialBallArray[temp].BallAngleOffset)
				{
					if (tutorialBallArray[temp].BallAngleOffset-tutorialBallArray[temp].BallAngleOffsetAfterAdjust > 181f)
					{
						tutorialBallArray[temp].adjustMoveDirection = 1;
						tutorialBallArray[temp].adjustMoveTotalAngle = 360f + tutorialBallArray[temp].BallAngleOffsetAfterAdjust - tutorialBallArray[temp].BallAngleOffset;
					}
					else
					{
						tutorialBallArray[temp].adjustMoveDirection = 0;
						tutorialBallArray[temp].adjustMoveTotalAngle = tutorialBallArray[temp].BallAngleOffset - tutorialBallArray[temp].BallAngleOffsetAfterAdjust;
					}
				}
				
				// Speed is five times the arc, so balls with longer arcs get proportionally higher
				// speed.
				tutorialBallArray[temp].adjustMoveAngleSpeed = tutorialBallArray[temp].adjustMoveTotalAngle*5;
				
				tutorialBallArray[temp].adjustMoving = true;
			}
		}
	}
	
	/// <summary>
	/// Layer 0 searches the ring for a plus ball between two equal number balls; later layers keep
	/// merging around the same plus until its neighbours no longer match.
	/// </summary>
	public void BallCombineByPlus()
	{
		int temp1 = 0;
		int centralIndex = 0;
		bool combineCentralExist = false;
		
		if (combineLayer == 0)
		{
			for (temp1=0; temp1<currentBallNumer; temp1++)
			{
				if (tutorialBallArray[temp1].BallTypeState == 1
					&& tutorialBallArray[temp1].PropertyIndex == 0
					&& currentBallNumer >= 3
					&& tutorialBallArray[temp1-1].BallTypeState == 0
					&& tutorialBallArray[temp1+1].BallTypeState == 0
					&& tutorialBallArray[temp1-1].FigureValue == tutorialBallArray[temp1+1].FigureValue)
				{
					combineCentralExist = true;
					
					combinedBallNumer = 0;
					combineCentralBallComponent = tutorialBallArray[temp1];
					firstBallWillCombine = tutorialBallArray[temp1-1];
					secondBallWillCombine = tutorialBallArray[temp1+1];
					// The merged value is one above the neighbours: two 2s around a plus yield 3.
					combineCentralBallValue = firstBallWillCombine.FigureValue+1;
					
					// Flags a second matching ring of equal value, which shortens the delay before
					// the next layer from 0.4 to 0.1 seconds in CombineCompleteOnce.
					if (currentBallNumer >= 5 
						&& tutorialBallArray[temp1-2].BallTypeState == 0
						&& tutorialBallArray[temp1+2].BallTypeState == 0
						&& tutorialBallArray[temp1-2].FigureValue == tutorialBallArray[temp1+2].FigureValue
						&& tutorialBallArray[temp1-2].FigureValue == tutorialBallArray[temp1-1].FigureValue)
					{
						quickCombineExist = true;
					}
					else
					{
						quickCombineExist = false;
					}
					
					// Only the first qualifying plus starts a chain per call.
					break;
				}
			}
		}
		else
		{
			// The plus now carries the value of the previous merge; its neighbours only need to
			// match each other, and the new value is the centre's value plus one, e.g. centre 3
			// becomes 4.
			centralIndex = tutorialBallArray.IndexOf(combineCentralBallComponent);
			
			if (currentBallNumer >= 3
				&& tutorialBallArray[centralIndex-1].BallTypeState == 0
				&& tutorialBallArray[centralIndex+1].BallTypeState == 0
				&& tutorialBallArray[centralIndex-1].FigureValue == tutorialBallArray[centralIndex+1].FigureValue)
			{
				combineCentralExist = true;
				
				combinedBallNumer = 0;
				firstBallWillCombine = tutorialBallArray[centralIndex-1];
				secondBallWillCombine = tutorialBallArray[centralIndex+1];
				combineCentralBallValue = combineCentralBallComponent.FigureValue+1;
				
				if (currentBallNumer >= 5 
					&& tutorialBallArray[centralIndex-2].BallTypeState == 0
					&& tutorialBallArray[centralIndex+2].BallTypeState == 0
					&& tutorialBallArray[centralIndex-2].FigureValue == tutorialBallArray[centralIndex+2].FigureValue
					&& tutorialBallArray[centralIndex-2].FigureValue == tutorialBallArray[centralIndex-1].FigureValue)
				{
					quickCombineExist = true;
				}
				else
				{
					quickCombineExist = false;
				}
			}
			else
			{
				// The chain has ended: the shine child is removed and the plus becomes a number
				// ball keeping its accumulated value.
				if (combineCentralBallComponent.transform.childCount > 0)
				{
					Destroy(combineCentralBallComponent.transform.GetChild(0).gameObject);
				}
				
				combineCentralBallComponent.BallTypeState = 0;
				
				currentPlusNumer--;
				
				// With one ball left nothing can be re-spaced, so the candidates and indicator are
				// reset and taps re-enabled directly.
				if (currentBallNumer > 1)
				{
					if (currentPlusNumer == 0)
					{
						ballCombineCompleted = true;
					}
					
					adjustedBallNumer = 0;
					BallPositionAdjust(centralIndex);
				}
				else
				{
					RefreshCandidatePosition();
					
					indicateCircleImage.transform.eulerAngles = Vector3.zero;
					indicateCircleImage.fillAmount = 0;
					circleClickEnable = true;
				}
			}
		}
		
		// Both neighbours travel the same angle in opposite directions (1 and 0), toward the
		// central ball.
		if (combineCentralExist)
		{
			firstBallWillCombine.combineMoveDirection = 1;
			firstBallWillCombine.combineMoveTotalAngle = (combineLayer+1)*combineBaseAngle;	
			firstBallWillCombine.combineMoving = true;
			
			secondBallWillCombine.combineMoveDirection = 0;
			secondBallWillCombine.combineMoveTotalAngle = (combineLayer+1)*combineBaseAngle;	
			secondBallWillCombine.combineMoving = true;
		}
		
		// No plus found on the first pass ends the turn; step 0, step 5 and step 4's second minus
		// finish the step by showing the enter button.
		if (!combineCentralExist && combineLayer == 0)
		{	
			CalculateMaxCombinableArea();
			RefreshCandidatePosition();
			
			if (MyClass.currentTutorialStep == 0 || MyClass.currentTutorialStep == 5 
				|| (MyClass.currentTutorialStep == 4 && childStepForMinusProperty == 1))
			{
				childStepForMinusProperty = 0;
				circleClickEnable = false;
				
				Destroy(latestTutorialSprite);
				
				enterButton.SetActive(true);
			}
			else if (MyClass.currentTutorialStep == 4 && childStepForMinusProperty == 0)
			{
				Destroy(latestTutorialSprite);
				
				tutorialSpriteAngle = 27f;
				tutorialSpriteIndex = 0;
				CreatTutorialImage(tutorialSpriteAngle, tutorialSpriteIndex);
				
				childStepForMinusProperty ++;
				circleClickEnable = true;
				ballCombineCompleted = false;
			}
			else
			{
				circleClickEnable = true;
				ballCombineCompleted = false;
			}
		}
	}
	
	/// <summary>
	/// Merges one ring per call around the continuous ball without comparing values; the result
	/// grows by layer, so with base 3 layer 0 gives 4 and layer 1 gives 5.
	/// </summary>
	public void BallCombineByContinous(int centralIndex)
	{
		bool combineCentralExist = false;
		
		if (combineLayer < totalCombineLayerByContinous)
		{
			combineCentralExist = true;
				
			combinedBallNumer = 0;
			combineCentralBallComponent = tutorialBallArray[centralIndex];
			firstBallWillCombine = tutorialBallArray[centralIndex-1];
			secondBallWillCombine = tutorialBallArray[centralIndex+1];
			combineCentralBallValue = baseBallValueByContinous+1+combineLayer;
		}
		else
		{
			// Once totalCombineLayerByContinous layers are done, the effect child is removed and
			// the ball becomes a number ball.
			if (combineCentralBallComponent.transform.childCount > 0)
			{
				Destroy(combineCentralBallComponent.transform.GetChild(0).gameObject);
			}
			
			ballCombineByContinousExist = false;
			
			combineCentralBallComponent.BallTypeState = 0;
				
			if (currentBallNumer > 1)
			{
				adjustedBallNumer = 0;
				BallPositionAdjust(centralIndex);
			}
			else
			{
				RefreshCandidatePosition();
				
				indicateCircleImage.transform.eulerAngles = Vector3.zero;
				indicateCircleImage.fillAmount = 0;
				circleClickEnable = true;
			}
		}
		
		if (combineCentralExist)
		{
			firstBallWillCombine.combineMoveDirection = 1;
			firstBallWillCombine.combineMoveTotalAngle = (combineLayer+1)*combineBaseAngle;	
			firstBallWillCombine.combineMoving = true;
			
			secondBallWillCombine.combineMoveDirection = 0;
			secondBallWillCombine.combineMoveTotalAngle = (combineLayer+1)*combineBaseAngle;	
			secondBallWillCombine.combineMoving = true;
		}
	}
	
	/// <summary>
	/// Sets the chain length to (n - 1) / 2 layers, capped at 5 once there are 11 or more balls: 8
	/// balls give 3.
	/// </summary>
	public void CalculateTotalLayerByContinous()
	{
		int temp1 = 0;
		int ballNumber = 0;
		int continousPropertyBallIndex = 0;
		
		if (currentBallNumer >= 11)
		{
			totalCombineLayerByContinous = 5;
		}
		else
		{
			totalCombineLayerByContinous = (currentBallNumer-1)/2;
		}
		
		if (totalCombineLayerByContinous > 0)
		{
			for (temp1=0; temp1<currentBallNumer; temp1++)
			{
				if (tutorialBallArray[temp1].BallTypeState == 1 && tutorialBallArray[temp1].PropertyIndex == 3)
				{
					latestContinousPropertyBallComponent = tutorialBallArray[temp1];
					continousPropertyBallIndex = temp1;
					// The flag is only set here; it is cleared in Start and when a continuous
					// chain ends.
					ballCombineByContinousExist = true;
					break;
				}
			}
			
			if (ballCombineByContinousExist)
			{
				// Walks outward ring by ring and stops at the first ring holding a positive number
				// ball, keeping the larger value found on its two sides.
				for (temp1=1; temp1<=totalCombineLayerByContinous; temp1++)
				{
					if (tutorialBallArray[continousPropertyBallIndex-temp1].BallTypeState == 0 
						&& tutorialBallArray[continousPropertyBallIndex-temp1].FigureValue > ballNumber)
					{
						ballNumber = tutorialBallArray[continousPropertyBallIndex-temp1].FigureValue;
					}
					
					if (tutorialBallArray[continousPropertyBallIndex+temp1].BallTypeState == 0 
						&& tutorialBallArray[continousPropertyBallIndex+temp1].FigureValue > ballNumber)
					{
						ballNumber = tutorialBallArray[continousPropertyBallIndex+temp1].FigureValue;
					}
					
					if (ballNumber > 0)
					{
						break;
					}
				}
				
				baseBallValueByContinous = ballNumber;
				
				indicateCircleImage.transform.eulerAngles = Vector3.zero;
				indicateCircleImage.fillAmount = 0;
				
				// The arc covers the balls the chain will take: 8 balls with 3 layers fill 6/8 =
				// 0.75, rotated so the arc centres on the continuous ball.
				if (totalCombineLayerByContinous*2+1 < currentBallNumer)
				{
					indicateCircleImage.fillAmount = (float)(totalCombineLayerByContinous*2)/currentBallNumer;
					indicateCircleImage.transform.eulerAngles = 
						Vector3.forward*(tutorialBallArray[continousPropertyBallIndex].BallAngleOffset - 180*indicateCircleImage.fillAmount);
				}
				
				// When the chain takes every other ball, the whole circle is shown.
				if (totalCombineLayerByContinous*2+1 == currentBallNumer)
				{
					indicateCircleImage.fillAmount = 1f;
				}
			}
		}
	}
	
	/// <summary>
	/// Applies one merge: the centre takes the new value, sprite and effect colour, both neighbours
	/// leave the ring, and the next layer is started.
	/// </summary>
	public void CombineCompleteOnce()
	{
		combineCentralBallComponent.FigureValue = combineCentralBallValue;
		
		combineCentralBallComponent.GetComponent<SpriteRenderer>().sprite = MyClass.BallSpriteResources[combineCentralBallValue];
		combineCentralBallComponent.GetComponent<Animator>().SetTrigger("Zoom");
		
		explosionParticle = Instantiate(explosionPrefab, 
					combineCentralBallComponent.transform.position + Vector3.back*0.5f, Quaternion.identity) as GameObject;
		explosionParticle.GetComponent<ParticleSystem>().startColor 
					= ballColor[combineCentralBallValue];
		explosionParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startColor 
					= ballColor[combineCentralBallValue];
		
		combinedBallNumer = 0;
		
		// Plus balls swallowed as neighbours no longer count toward currentPlusNumer.
		if (firstBallWillCombine.BallTypeState == 1 && firstBallWillCombine.PropertyIndex == 0)
		{
			currentPlusNumer--;
		}
		
		if (secondBallWillCombine.BallTypeState == 1 && secondBallWillCombine.PropertyIndex == 0)
		{
			currentPlusNumer--;
		}
		
		// Removing before Destroy keeps the ring list free of objects that will be gone at frame
		// end.
		tutorialBallArray.Remove(firstBallWillCombine);
		tutorialBallArray.Remove(secondBallWillCombine);
		
		Destroy(firstBallWillCombine.gameObject);
		Destroy(secondBallWillCombine.gameObject);
		
		currentBallNumer -= 2;
		// Incremented before the sound, so the first merge of a chain plays clip index 1.
		combineLayer++;
		
		MyClass.AudioPlay(audioPlayer2, MyClass.AudioClipResources[combineLayer], MyClass.soundEnable);
		
		// The centre's new index is looked up again because the two removals shifted positions.
		if (combineCentralBallComponent.BallTypeState == 1 
			&& combineCentralBallComponent.PropertyIndex == 3)
		{
			BallCombineByContinous(tutorialBallArray.IndexOf(combineCentralBallComponent));
		}
		
		if (combineCentralBallComponent.BallTypeState == 1 
			&& combineCentralBallComponent.PropertyIndex == 0)
		{
			if (quickCombineExist)
			{
				// Invoked by name after a delay so the merge effects play before the next layer
				// starts.
				Invoke("BallCombineByPlus", 0.1f);
			}
			else
			{
				Invoke("BallCombineByPlus", 0.4f);
			}
		}
	}
	
	/// <summary>
	/// For each gap between ball temp1 and the next, counts mirrored equal pairs outward and keeps
	/// the largest symmetric area, later gaps winning ties. Example: 6 balls with 2 matching pairs
	/// give 4, so the fill is 3/6 = 0.5, rotated 90 degrees back from the gap angle.
	/// </summary>
	public void CalculateMaxCombinableArea()
	{
		int temp1 = 0;
		int temp2 = 0;
		int maxNumber = 0;
		
		int memorableNumber = 0;
		int memorableIndex = 0;
		
		float gapAngle = 0;
		float memorableAngle = 0;
		
		if (currentBallNumer >= 2)
		{
			for (temp1=0; temp1<currentBallNumer; temp1++)
			{
				maxNumber = 0;
				gapAngle = tutorialBallArray[temp1].BallAngleOffset+180f/currentBallNumer;
				
				// Wraps the gap angle once into the 0 to 360 range.
				if (gapAngle >= 360)
				{
					gapAngle -= 360;
				}
				
				for (temp2=0; temp2<currentBallNumer/2; temp2++)
				{
					if (tutorialBallArray[temp1-temp2].BallTypeState == 0
						&& tutorialBallArray[temp1+1+temp2].BallTypeState == 0
						&& tutorialBallArray[temp1-temp2].FigureValue == tutorialBallArray[temp1+1+temp2].FigureValue)
					{
						maxNumber += 2;
					}
					else
					{
						if (maxNumber >= memorableNumber)
						{
							memorableNumber = maxNumber;
							memorableAngle = gapAngle;
						}
						
						break;
					}
				}
				
				// A loop that ran through every pair never hit the else branch, so its count is
				// recorded here instead.
				if (temp2 == currentBallNumer/2 && maxNumber >= memorableNumber)
				{
					memorableNumber = maxNumber;
					memorableAngle = gapAngle;
				}
			}
			
			indicateCircleImage.transform.eulerAngles = Vector3.zero;
			indicateCircleImage.fillAmount = 0;
			
			if (memorableNumber > 0)
			{
				if (memorableNumber < currentBallNumer)
				{
					indicateCircleImage.fillAmount = (float)(memorableNumber-1)/currentBallNumer;
					indicateCircleImage.transform.eulerAngles = Vector3.forward*(memorableAngle                   - 180f*indicateCircleImage.fillAmount);
				}
				
				// Every ball paired means a full circle.
				if (memorableNumber == currentBallNumer)
				{
					indicateCircleImage.fillAmount = 1f;
				}
			}
		}
	}
}
