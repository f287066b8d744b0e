using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBall : MonoBehaviour {

    // Ball's value. A circle's show number value is the value of last circle minus this value.
    private int figureValue;
    // Property index. 0 for plus ball.
    private int propertyIndex;
    // Angle offset to x-axis. Generally, this should be 360/n (with n circles). Within [0, 360).
    private float ballAngleOffset;
    // Angle after property adjust. If no property, it should be the same as ballAngleOffset.
    private float ballAngleOffsetAfterAdjust;
    // Adjust move angle duration this time.
    public float combineMoveTotalAngle, adjustMoveTotalAngle;

    // The radius of ball shown in the screen.
    public float ballRadius = 0.5f;

    // The type of ball state. 0 for number ball, 1 for property ball.
    public int BallTypeState;
    // Ball setup state. 0 for setup finished, 1 for player setup operating.
    public int BallPositionState;
    // Check whether to update ball angle.
    public bool combineMoving, adjustMoving, selectMoving, retreatMoving;
    // Check angle move direction.
    public int combineMoveDirection, adjustMoveDirection;
    // Angle speed.
    public float combineMoveAngleSpeed, adjustMoveAngleSpeed;
    // Angle acceleration when combine.
    public float combineMoveAngleAcceleration, adjustMoveAngleAcceleration;

    // The angle moved on this duration.
    private float combineMoveAngleCounter, adjustMoveAngleCounter;
    // Adjust move axis.
    private Vector3 combineMoveAxis, adjustMoveAxis;

    private Animator selfAnim;
    private GameObject ballParticle;
    private GameObject explosionParticle;

    // Every operation onthe ball MUST call this function.
    public int FigureValue {
        get {
            return this.figureValue;
        }
        set {
            // Negative values are replaced with 1, not 0.
            if (value < 0) {
                value = 1;
                print("Error Ball Value!");
            }
            this.figureValue = value;
        }
    }

    // Every operation onthe ball MUST call this function.
    public int PropertyIndex {
        get {
            return this.propertyIndex;
        }
        set {
            if (value < 0) {
                value = 0;
                print("Error Property Index!");
            }
            this.propertyIndex = value;
        }
    }

    // Every operation onthe ball MUST call this function.
    public float BallAngleOffset {
        get {
            return this.ballAngleOffset;
        }
        set {
            // Wraps into [0, 360) by whole turns, e.g. -30 becomes 330 and 725 becomes 5.
            while (value < 0 || value >= 360) {
                if (value < 0) {
                    value = value + 360;
                }
                else if (value >= 360) {
                    value = value - 360;
                }
            }
            this.ballAngleOffset = value;
        }
    }
    
    // Every operation onthe ball MUST call this function.
    public float BallAngleOffsetAfterAdjust {
        get {
            return this.ballAngleOffsetAfterAdjust;
        }
        set {
            while (value < 0 || value >= 360) {
                if (value < 0) {
                    value = value + 360;
                }
                else if (value >= 360) {
                    value = value - 360;
                }
            }
            this.ballAngleOffsetAfterAdjust = value;
        }
    }
    
    // Use this for initialization
    void Start () {
        this.combineMoving = this.adjustMoving = this.selectMoving = this.retreatMoving = false;

        this.combineMoveAngleCounter = this.adjustMoveAngleCounter = 0;
        this.combineMoveAxis = this.adjustMoveAxis = Vector3.zero;

        this.selfAnim = this.GetComponent<Animator>();
    }

    // Called at every fixed time step.
    void FixedUpdate () {
        // Refresh euler angle.
        transform.eulerAngles = Vector3.zero;

        // Update ball transform if combine is on.
        if (this.BallPositionState == 0 && this.combineMoving) {
            if (this.combineMoveDirection == 0) {
                this.combineMoveAxis = Vector3.back;
            }
            if (this.combineMoveDirection == 1) {
                this.combineMoveAxis = Vector3.forward;
            }
            // The axis comes from the last direction seen; a direction other than 0 or 1 keeps the
            // previous axis, which starts as Vector3.zero.
            transform.RotateAround(Vector3.zero, combineMoveAxis, this.combineMoveAngleSpeed * Time.fixedDeltaTime);
            this.combineMoveAngleCounter += this.combineMoveAngleSpeed * Time.fixedDeltaTime;
            
            // Acceleration is added once per fixed step, not scaled by time, so the ramp depends
            // on the fixed timestep.
            this.combineMoveAngleSpeed += this.combineMoveAngleAcceleration;
            
            // Overshoot is not corrected: the last step can carry the ball past
            // combineMoveTotalAngle by up to one step.
            if (this.combineMoveAngleCounter >= this.combineMoveTotalAngle) {
                this.combineMoveAngleCounter = 0;
                this.combineMoving = false;
                // Important for other ball.
                TutorialController.Instance.combinedBallNumer ++;
                if (TutorialController.Instance.combinedBallNumer == 2) {
                	TutorialController.Instance.CombineCompleteOnce();
                }
            }
        }
        
        // Update ball transform if adjust is on.
        if (this.BallPositionState == 0 && this.adjustMoving) {
            if (this.adjustMoveDirection == 0) {
                this.adjustMoveAxis = Vector3.back;
            }
            if (this.adjustMoveDirection == 1) {
                this.adjustMoveAxis = Vector3.forward;
            }
            transform.RotateAround(Vector3.zero, adjustMoveAxis, this.adjustMoveAngleSpeed * Time.fixedDeltaTime);
            this.adjustMoveAngleCounter += this.adjustMoveAngleSpeed * Time.fixedDeltaTime;
            
            this.adjustMoveAngleSpeed += this.adjustMoveAngleAcceleration;
            
            if (this.adjustMoveAngleCounter >= this.adjustMoveTotalAngle) {
                this.adjustMoveAngleCounter = 0;
                // Snapping to the stored target angle removes drift from the stepwise rotation,
                // e.g. offset 90 with standardDistance 3 gives position (0, 3, 0).
                this.BallAngleOffset = this.BallAngleOffsetAfterAdjust;
                transform.position = new Vector3(Mathf.Cos(this.BallAngleOffset * Mathf.PI / 180), Mathf.Sin(this.BallAngleOffset * Mathf.PI / 180), 0) * MyClass.standardDistance;
                this.adjustMoving = false;
                // Important for other ball.
                TutorialController.Instance.adjustedBallNumer ++;
                if (TutorialController.Instance.ballCombineCompleted == false) {
                    // This ball may be the last free ball. Now update combine information.
                    if (TutorialController.Instance.adjustedBallNumer == TutorialController.Instance.currentBallNumer-1 && TutorialController.Instance.selectMoveEnd) {
                        // With 5 balls the base angle is 72 degrees.
                        TutorialController.Instance.combineBaseAngle = 360f/TutorialController.Instance.currentBallNumer;
                        TutorialController.Instance.combineLayer = 0;
                        if (TutorialController.Instance.ballCombineByContinousExist) {
                            // IndexOf returns -1 when the ball is not in the array; the indexer
                            // wraps -1 to the last ball.
                            TutorialController.Instance.BallCombineByContinous(TutorialController.Instance.tutorialBallArray.IndexOf(TutorialController.Instance.latestContinousPropertyBallComponent));
                        }
                        else {
                            TutorialController.Instance.BallCombineByPlus();
                        }
                    }
                }
                else {
                    // After a combine, once every other ball has settled, the candidate positions
                    // are rebuilt and input is handed back.
                    if (TutorialController.Instance.adjustedBallNumer == TutorialController.Instance.currentBallNumer-1) {
						TutorialController.Instance.CalculateMaxCombinableArea();
						TutorialController.Instance.RefreshCandidatePosition();
                        // Tutorial steps 1 to 3 hide the current hint and wait for the enter
                        // button instead of reopening the circle.
                        if (MyClass.currentTutorialStep == 1 || MyClass.currentTutorialStep == 2 || MyClass.currentTutorialStep == 3) {
                            TutorialController.Instance.circleClickEnable = false;
                            Destroy(TutorialController.Instance.latestTutorialSprite);
                            TutorialController.Instance.enterButton.SetActive(true);
                        }
                        else {
                            TutorialController.Instance.circleClickEnable = true;
                            TutorialController.Instance.ballCombineCompleted = false;
                        }
                    }
                }
            }
        }
    }
    
    // After player setup, make sure all ball in right transform.
    public void BallInitMoveEnd() {
        // Only a ball holding the current maximum value gets the explosion effect, tinted by
        // ballColor indexed with its value.
        if (this.FigureValue == TutorialController.Instance.currentMaxBallValue) {
            explosionParticle = Instantiate(TutorialController.Instance.explosionPrefab, transform.position + Vector3.back*0.5f, Quaternion.identity) as GameObject;
            explosionParticle.GetComponent<ParticleSystem>().startColor = TutorialController.Instance.ballColor[this.FigureValue];
            explosionParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = TutorialController.Instance.ballColor[this.FigureValue];
        }
        
        TutorialController.Instance.circleClickEnable = true;
    }
    
    // Call after select move end.
    public void BallSelectMoveEnd() {
        this.selectMoving = false;
        TutorialController.Instance.selectMoveEnd = true;
        this.BallPositionState = 0;
        
        if (this.BallTypeState == 1 && this.PropertyIndex == 0) {
            TutorialController.Instance.currentPlusNumer ++;
        }

        if (this.BallTypeState == 0) {
            if (transform.childCount > 0) {
                // Remove the shine particle.
                Destroy(transform.GetChild(0).gameObject);
            }
        }

        this.selfAnim.SetTrigger("Zoom");
        
        // Determine whether to update combine information.
        if (TutorialController.Instance.ballCombineCompleted == false) {
            // Same completion check as at the end of an adjust move; whichever of the select move
            // or the last adjust finishes second starts the combine.
            if (TutorialController.Instance.adjustedBallNumer == TutorialController.Instance.currentBallNumer-1 && TutorialController.Instance.selectMoveEnd) {
                TutorialController.Instance.combineBaseAngle = 360f/TutorialController.Instance.currentBallNumer;
                TutorialController.Instance.combineLayer = 0;
                if (TutorialController.Instance.ballCombineByContinousExist) {
                    TutorialController.Instance.BallCombineByContinous(TutorialController.Instance.tutorialBallArray.IndexOf(TutorialController.Instance.latestContinousPropertyBallComponent));
                }
                else {
                    TutorialController.Instance.BallCombineByPlus();
                }
            }
        }
        else {
            if (TutorialController.Instance.adjustedBallNumer == TutorialController.Instance.currentBallNumer-1) {
                TutorialController.Instance.CalculateMaxCombinableArea();
                TutorialController.Instance.RefreshCandidatePosition();
                if (MyClass.currentTutorialStep == 1 || MyClass.currentTutorialStep == 2 || MyClass.currentTutorialStep == 3) {
                    TutorialController.Instance.circleClickEnable = false;
                    Destroy(TutorialController.Instance.latestTutorialSprite);
                    TutorialController.Instance.enterButton.SetActive(true);
                }
                else {
                    TutorialController.Instance.circleClickEnable = true;
                    TutorialController.Instance.ballCombineCompleted = false;
                }
            }
        }
    }
    
    // Call after retreat move end.
    public void BallRetreatMoveEnd() {
        this.retreatMoving = false;
        TutorialController.Instance.selectMoveEnd = true;
        this.BallPositionState = 1;
        
        // Withdrawing a plus ball undoes the count added when it was placed.
        if (this.BallTypeState == 1 && this.PropertyIndex == 0) {
            TutorialController.Instance.currentPlusNumer --;
        }
        
        if (this.BallTypeState == 0) {
            // A withdrawn number ball gets a shine child; BallSelectMoveEnd destroys child 0 as
            // that shine when the ball is placed again.
            ballParticle = Instantiate(TutorialController.Instance.minuShinePrefab, transform.position + Vector3.back*0.5f, Quaternion.identity) as GameObject;
            ballParticle.transform.SetParent(transform);
        }
        
        // Determine whether to update combine information.
        if (TutorialController.Instance.ballCombineCompleted == false) {
            if (TutorialController.Instance.adjustedBallNumer == TutorialController.Instance.currentBallNumer-1 && TutorialController.Instance.selectMoveEnd) {
                TutorialController.Instance.combineBaseAngle = 360f/TutorialController.Instance.currentBallNumer;
                TutorialController.Instance.combineLayer = 0;
                // Unlike the select path, a retreat always combines by plus and never checks
                // ballCombineByContinousExist.
                TutorialController.Instance.BallCombineByPlus();
            }
        }
        else {
            if (TutorialController.Instance.adjustedBallNumer == TutorialController.Instance.currentBallNumer-1) {
                TutorialController.Instance.CalculateMaxCombinableArea();
                TutorialController.Instance.RefreshCandidatePosition();
                TutorialController.Instance.circleClickEnable = true;
                TutorialController.Instance.ballCombineCompleted = false;
            }
        }
    }
}

// TutorialBallArray class derived from CollectionBase.
// With ball(object)'s xxx_array.[index] = value or value = xxx_array.[index] operation to modify or access them.
// Ball(object)'s index: [0...n]. Indexes out of range wrap around.
// You can THINK inserting/removing address = index.
public class TutorialBallArray: System.Collections.CollectionBase {
    // Constructor.
    public TutorialBallArray(int capacity): base(capacity) {
    }
    public TutorialBallArray() {
    }
    
    // Add ball to the end of list.
    public void Add(TutorialBall value) {
        this.List.Add(value);
    }
    
    // Remove ball from list.
    public void Remove(TutorialBall value) {
        this.List.Remove(value);
    }
    
    // Insert ball to a position [0...n]. Notice the acount of items is 1 bigger than the maximum index.
    public void Insert(int index, TutorialBall value) {
        // On an empty list any index becomes 0, which also keeps the wrap loop below from running
        // forever.
        if (this.List.Count == 0) {
            index = 0;
        }
        // Index equal to Count wraps to 0, so a ball cannot be appended through Insert; use Add
        // for that.
        while (this.List.Count > 0 && (index < 0 || index >= this.List.Count)) {
            if (index < 0) {
                index = index + this.List.Count;
            }
            else if (index >= this.List.Count) {
                index = index - this.List.Count;
            }
        }
        this.List.Insert(index, value);
    }
    
    // Check whether the ball exists in this TutorialBallArray.
    public bool Contains(TutorialBall value) {
        return this.List.Contains(value);
    }
    
    // Return the index of this ball.
    public int IndexOf(TutorialBall value) {
        return this.List.IndexOf(value);
    }
    
    // Index property required, which makes this class as a array.
    public TutorialBall this[int index]
    {
        get {
            // Wraps out-of-range indexes, e.g. -1 on 4 balls gives 3; an empty list skips the loop,
            // and reading it fails.
            while (this.List.Count > 0 && (index < 0 || index >= this.List.Count)) {
                if (index < 0) {
                    index = index + this.List.Count;
                }
                else if (index >= this.List.Count) {
                    index = index - this.List.Count;
                }
            }
            return this.List[index] as TutorialBall;
        }
        set {
            while (this.List.Count > 0 && (index < 0 || index >= this.List.Count)) {
                if (index < 0) {
                    index = index + this.List.Count;
                }
                else if (index >= this.List.Count) {
                    index = index - this.List.Count;
                }
            }
            this.List[index] = value;
        }
    }
}
