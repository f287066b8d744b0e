/*
 * Moves one ball around the ring centred on the world origin and reports the end of each move to
 * GameController.Instance. FixedUpdate runs two orbit motions, combine and adjust, adding angle
 * each step until a target angle is covered. The select, retreat and initial moves end through the
 * public methods named ...MoveEnd. Completions are counted in shared counters on GameController,
 * and whichever ball or move finishes last starts the next phase: combining, saving and
 * re-enabling clicks, or the end-of-game retreat chain. Angles are in degrees.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
    //公有变量
    public float ballRadius = 0.5f;//球的半径
    public int BallTypeState;
    //球的种类：0 起始球 1 临时球
    public int BallPositionState;
    //球的状态：0 移动中 1 停止中
    public bool combineMoving = false;
    //归位时球的移动标志 判断从目标位移到原位是否完成
    public bool adjustMoving = false;
    //调位时球的移动标志 判断从原位移动到目标位是否完成
    public bool selectMoving = false;
    //选位时球的移动标志 判断从原位移动到目标位是否完成
    public bool retreatMoving = false;
    //撤位时球的移动标志 判断从原位移动到目标位是否完成
    public int combineMoveDirection = 0;
    //球的移动方向 ：0 顺时针 1 逆时针
    public int adjustMoveDirection = 0;
    //球的移动方向 ：0 顺时针 1 逆时针
    public float combineMoveAngleSpeed = 0f;
    public float adjustMoveAngleSpeed = 0f;
    /// <summary>
    /// Speeds are in degrees per second, but each fixed step adds its acceleration once without
    /// scaling by time, so acceleration is in degrees per second per step.
    /// </summary>
    public float combineMoveAngleAcceleration = 0f;
    public float adjustMoveAngleAcceleration = 0f;
    /// <summary>
    /// These totals are the angles in degrees a motion must cover before it stops; they are
    /// compared with the private counters below, which reset to 0 on arrival.
    /// </summary>
    public float combineMoveTotalAngle = 0f;
    public float adjustMoveTotalAngle = 0f;
    private float combineMoveAngleCounter = 0f;
    private float adjustMoveAngleCounter = 0f;
    private Vector3 combineMoveAxis = Vector3.zero;
    private Vector3 adjustMoveAxis = Vector3.zero;

    //私有变量
    private int figureValue = 0;
    private int propertyIndex = 0;
    private float ballAngleOffset = 0f;
    private float ballAngleOffsetAfterAdjust = 0f;
    private Animator selfAnim;

    private AudioSource audioPlayer0;

    //粒子
    private GameObject ballParticle;

    private GameObject explosionParticle;

    private GameObject sealExplosionParticle;

    private GameObject sealBall;
    
    /// <summary>
    /// A negative value is logged and replaced by 1. In this file the value also indexes ballColor
    /// and BallSpriteResources, so it must stay within those tables.
    /// </summary>
    public int FigureValue {
        set{
            if (value < 0) {
                value = 1;
                print("Error Ball Value!");
            }
            figureValue = value;
        }
        get {
            return figureValue;
        }
    }

    /// <summary>
    /// A negative value is logged and replaced by 0. On a temporary ball, index 0 is what makes the
    /// ball count toward currentPlusNumer.
    /// </summary>
    public int PropertyIndex {
        set{
            if (value < 0) {
                value = 0;
                print("Error Property Index!");
            }
            propertyIndex = value;
        }
        get {
            return propertyIndex;
        }
    }

    /// <summary>
    /// The setter shifts the angle by whole turns into [0, 360): -30 becomes 330, and 725 becomes
    /// 5.
    /// </summary>
    public float BallAngleOffset { 
        set{
            while (value < 0f || value >= 360f) {
                if (value < 0f) {
                    value += 360f;
                } else if (value >= 360f) {
                    value -= 360f;
                }
            }
            ballAngleOffset = value;
        }
        get {
            return ballAngleOffset;
        }
    }

    /// <summary>
    /// Normalised the same way as BallAngleOffset; the adjust motion copies this value into
    /// BallAngleOffset when it ends.
    /// </summary>
    public float BallAngleOffsetAfterAdjust { 
        set{
            while (value < 0f || value >= 360f) {
                if (value < 0f) {
                    value += 360f;
                } else if (value >= 360f) {
                    value -= 360f;
                }
            }
            ballAngleOffsetAfterAdjust = value;
        }
        get {
            return ballAngleOffsetAfterAdjust;
        }
    }

    //游戏开始时加载
    private void Start() {

        //初始化私有变量
        combineMoveAngleCounter = 0;
        adjustMoveAngleCounter = 0;
        combineMoveAxis = Vector3.zero;
        adjustMoveAxis = Vector3.zero;
        selfAnim = GetComponent<Animator>();
        audioPlayer0 = GameObject.Find("AudioPlayer0").GetComponent<AudioSource>();
    }
    
    //每一帧之间的时间固定 位移计算
    private void FixedUpdate() {
        //indexTemp代表循环变量
        int indexTemp = 0;

        //球保持不自转
        transform.eulerAngles = Vector3.zero;

        //球的归位动作
        if (BallPositionState == 0 && combineMoving == true) {
            // Direction 0 orbits about Vector3.back and 1 about Vector3.forward, which are
            // opposite senses. Any other value keeps the axis from the previous step.
            if (combineMoveDirection == 0) {
                combineMoveAxis = Vector3.back;
            }
            if (combineMoveDirection == 1) {
                combineMoveAxis = Vector3.forward;
            }
            // RotateAround also turns the ball itself, and the eulerAngles reset at the start of
            // the next step undoes that, so the ball orbits without spinning.
            transform.RotateAround(Vector3.zero, combineMoveAxis, combineMoveAngleSpeed * Time.fixedDeltaTime);
            combineMoveAngleCounter += combineMoveAngleSpeed * Time.fixedDeltaTime;
            // Example with fixedDeltaTime 0.02: speed 90 and acceleration 0 move 1.8 degrees a
            // step, so a total of 36 takes 20 steps. A positive acceleration shortens that.
            combineMoveAngleSpeed += combineMoveAngleAcceleration;
            // The last step can pass the total. Unlike the adjust motion below, this motion does
            // not snap the position back.
            if (combineMoveAngleCounter >= combineMoveTotalAngle) {
                combineMoveAngleCounter = 0;
                combineMoving = false;
                GameController.Instance.combinedBallNumer++;
                // CombineCompleteOnce runs only when the count reaches exactly 2, that is, when
                // the second ball arrives.
                if (GameController.Instance.combinedBallNumer == 2) {
                    GameController.Instance.CombineCompleteOnce();
                }
            }

        }

        //球的调位动作
        if (BallPositionState == 0 && adjustMoving == true) {     
            if (adjustMoveDirection == 0) {
                adjustMoveAxis = Vector3.back;
            }
            if (adjustMoveDirection == 1) {
                adjustMoveAxis = Vector3.forward;
            }
            transform.RotateAround(Vector3.zero, adjustMoveAxis, adjustMoveAngleSpeed * Time.fixedDeltaTime);
            adjustMoveAngleCounter += adjustMoveAngleSpeed * Time.fixedDeltaTime;
            adjustMoveAngleSpeed += adjustMoveAngleAcceleration;
            if (adjustMoveAngleCounter >= adjustMoveTotalAngle) {
                adjustMoveAngleCounter = 0;
                BallAngleOffset = BallAngleOffsetAfterAdjust;
                // Snapping to the stored angle removes any overshoot. The position is (cos, sin,
                // 0) of the angle times MyClass.standardDistance, so 90 degrees gives (0,
                // standardDistance, 0).
                transform.position = new Vector3(Mathf.Cos(BallAngleOffset * Mathf.PI / 180), Mathf.Sin(BallAngleOffset * Mathf.PI / 180), 0) * MyClass.standardDistance;
                adjustMoving = false;
                GameController.Instance.adjustedBallNumer++;

                //游戏中的调位结束后的动作
                if (MyClass.gameState == GameState.Playing) {

                    //判断是不是全部调位结束
                    if (GameController.Instance.initAdjustEnd == true) {
                        //如果没有进入合成阶段
                        if (GameController.Instance.ballCombineCompleted == false) {
                            // Every ball but one must have adjusted, and the select move must have
                            // ended. BallSelectMoveEnd tests the same pair, so the combine can
                            // start from either side. combineBaseAngle is the ring spacing: 6
                            // balls give 60 degrees.
                            if (GameController.Instance.adjustedBallNumer == GameController.Instance.currentBallNumer - 1 & GameController.Instance.selectMoveEnd == true) {
                                GameController.Instance.combineBaseAngle = 360f / GameController.Instance.currentBallNumer;
                                GameController.Instance.combineLayer = 0;
                                if (GameController.Instance.ballCombineByContinousExist == true) {
                                    GameController.Instance.BallCombineByContinous(GameController.Instance.ballArray.IndexOf(GameController.Instance.latestContinousPropertyBallComponent));
                                } else {
                                    GameController.Instance.BallCombineByPlus();
                                }
                            }
                        } else {
                            // After a combine pass, the settled ring is saved, and the combinable
                            // area and candidate positions are recomputed before clicks are
                            // re-enabled.
                            if (GameController.Instance.adjustedBallNumer == GameController.Instance.currentBallNumer - 1) {
                                GameController.Instance.AutoSave();
                                GameController.Instance.CalculateMaxCombinableArea();
                                GameController.Instance.RefreshCandidatePosition();
                                GameController.Instance.circleClickEnable = true;
                                GameController.Instance.ballCombineCompleted = false;
                            }
                        }
                    } else {
                        // This is the first settle of the ring. Every ball whose value equals the
                        // maximum gets a burst, so tied balls all burst.
                        if (GameController.Instance.adjustedBallNumer == GameController.Instance.currentBallNumer - 1) {
                            //最大球播放爆炸粒子

                            GameController.Instance.GetMaxBallValue();
                            for (indexTemp = 0; indexTemp < GameController.Instance.currentBallNumer; indexTemp++) {
                                if (GameController.Instance.ballArray[indexTemp].FigureValue == GameController.Instance.currentMaxBallValue) {
                                    // The burst sits 0.5 units along Vector3.back from the ball.
                                    // Its own particle system and its first child's both take the
                                    // colour for that value.
                                    explosionParticle = Instantiate(GameController.Instance.explosionPrefab, GameController.Instance.ballArray[indexTemp].transform.position + Vector3.back * 0.5f, Quaternion.identity) as GameObject;
                                    explosionParticle.GetComponent<ParticleSystem>().startColor = GameController.Instance.ballColor[GameController.Instance.currentMaxBallValue];
                                    explosionParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = GameController.Instance.ballColor[GameController.Instance.currentMaxBallValue];
                                }
                            }

                            //初始化球可相加属性（在连续球和最大球已确立的情况下）
                            GameController.Instance.RefreshCandidatePosition();
                            //初始化最大组合区域
                            GameController.Instance.CalculateMaxCombinableArea();

                            // With initAdjustEnd set, later adjust completions go to the branches
                            // above instead of this one.
                            GameController.Instance.initAdjustEnd = true;
                            GameController.Instance.circleClickEnable = true;
                        }
                    }
                //回顾游戏调位后的动作
                } else {
                    // The end-of-game retreat: when the retreated ball reached the centre before
                    // the ring settled, it is handled now, by the retreated ball itself.
                    if (GameController.Instance.adjustedBallNumer >= GameController.Instance.currentBallNumer - 1 && GameController.Instance.selectMoveEnd == true) {
                        GameController.Instance.retreatBallComponent.AccountBallRetreatMoveEnd();
                    }
                }

            }

        }

    }

    //初始化球的移动结束
    public void BallInitMoveEnd() {
        //最大球播放爆炸粒子
        if (FigureValue == 3) {
            // Only a ball whose FigureValue is 3 gets the burst, coloured with ballColor[3].
            explosionParticle = Instantiate(GameController.Instance.explosionPrefab, transform.position + Vector3.back * 0.5f, Quaternion.identity) as GameObject;
            explosionParticle.GetComponent<ParticleSystem>().startColor = GameController.Instance.ballColor[FigureValue];
            explosionParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = GameController.Instance.ballColor[FigureValue];
        }
        // Every call marks the initial layout finished and re-enables clicks, the same end state
        // as the first-settle branch in FixedUpdate.
        GameController.Instance.initAdjustEnd = true;
        GameController.Instance.circleClickEnable = true;
    }

    //选位移动结束
    public void BallSelectMoveEnd() {

        //结束球的运动状态
        selectMoving = false;

        //设置选择球移动结束
        GameController.Instance.selectMoveEnd = true;

        //设置球的状态
        BallPositionState = 0;

        //球加到总加值的数量上（只有加球才加）
        if (BallTypeState == 1 && PropertyIndex == 0) {
            // Only temporary balls with property index 0 count here; BallRetreatMoveEnd takes the
            // count back under the same test.
            GameController.Instance.currentPlusNumer++;
        }

        //判断是不是减球
        if (BallTypeState == 0 && transform.childCount > 0) {
            // This removes the first child, such as the shine that BallRetreatMoveEnd attaches to
            // a starting ball when it leaves the ring.
            Destroy(transform.GetChild(0).gameObject);
        }

        //激活球的滚动动作
        selfAnim.SetTrigger("Zoom");

        //判断是不是归位球已经结束 开始归位尝试
        if (GameController.Instance.ballCombineCompleted == false) {
            // This is the same start test as the adjust completion in FixedUpdate.
            if (GameController.Instance.adjustedBallNumer == GameController.Instance.currentBallNumer - 1 & GameController.Instance.selectMoveEnd == true) {
                //色相环的归位角度
                GameController.Instance.combineBaseAngle = 360f / GameController.Instance.currentBallNumer;
                //下一次尝试用的层级计数器
                GameController.Instance.combineLayer = 0;
                //如果连续球存在
                if (GameController.Instance.ballCombineByContinousExist == true) {
                    GameController.Instance.BallCombineByContinous(GameController.Instance.ballArray.IndexOf(GameController.Instance.latestContinousPropertyBallComponent));
                } else {
                    GameController.Instance.BallCombineByPlus();
                }
            }
        } else {
            if (GameController.Instance.adjustedBallNumer == GameController.Instance.currentBallNumer - 1) {
                GameController.Instance.AutoSave();
                GameController.Instance.CalculateMaxCombinableArea();
                GameController.Instance.RefreshCandidatePosition();
                GameController.Instance.circleClickEnable = true;
                GameController.Instance.ballCombineCompleted = false;
            }
        }
    }

    //撤回移动结束
    public void BallRetreatMoveEnd() {

        //结束球的运动状态
        retreatMoving = false;
        //设置撤回球移动结束
        GameController.Instance.selectMoveEnd = true;
        //设置球的状态
        BallPositionState = 1;

        //球减到总加值的数量上（只有加球才减）
        if (BallTypeState == 1 && PropertyIndex == 0) {
            GameController.Instance.currentPlusNumer--;
        }

        //如果是减球 播放闪烁动作
        if (BallTypeState == 0) {
            // The shine becomes a child of the starting ball, so it follows the ball until a later
            // select move destroys it.
            ballParticle = Instantiate(GameController.Instance.minuShinePrefab, transform.position + Vector3.back * 0.5f, Quaternion.identity) as GameObject;
            ballParticle.transform.SetParent(transform);
        }

        //判断是不是归位球已经结束 开始归位尝试
        if (GameController.Instance.ballCombineCompleted == false) {
            if (GameController.Instance.adjustedBallNumer == GameController.Instance.currentBallNumer - 1 & GameController.Instance.selectMoveEnd == true) {
                //色相环的归位角度
                GameController.Instance.combineBaseAngle = 360f / GameController.Instance.currentBallNumer;
                //下一次尝试用的层级计数器
                GameController.Instance.combineLayer = 0;
                // A retreat always combines by plus; there is no continuous-ball branch here.
                GameController.Instance.BallCombineByPlus();
            }
        } else {
            if (GameController.Instance.adjustedBallNumer == GameController.Instance.currentBallNumer - 1) {
                GameController.Instance.AutoSave();
                GameController.Instance.CalculateMaxCombinableArea();
                GameController.Instance.RefreshCandidatePosition();
                GameController.Instance.circleClickEnable = true;
                GameController.Instance.ballCombineCompleted = false;
            }
        }
    }

    //终局球退回移动结束
    public void AccountBallRetreatMoveEnd() {

        //结束球的运动状态
        retreatMoving = false;
        //设置撤回球移动结束
        GameController.Instance.selectMoveEnd = true;
        //设置球的状态
        BallPositionState = 1;

        // The test uses >= rather than ==, so the chain continues whether the ring settles first
        // or this ball arrives first.
        if (GameController.Instance.adjustedBallNumer >= GameController.Instance.currentBallNumer - 1 && GameController.Instance.selectMoveEnd == true) {

            //判断审核的球是否小于最大的球， 是则销毁， 否则就要进入结算的流程则要保留
            if (figureValue > GameController.Instance.latestBallComponent.figureValue) {
                // The higher value is kept: a larger value replaces latestBall, and an equal or
                // smaller one destroys this ball, so a tie keeps the existing latest ball. Destroy
                // takes effect after the current frame's update, so the rest of this method still
                // runs.
                Destroy(GameController.Instance.latestBall);
                GameController.Instance.latestBall = gameObject;
                GameController.Instance.latestBallComponent = this;
            } else {
                Destroy(gameObject);
            }

            GameController.Instance.latestBallComponent.GetComponent<Animator>().SetTrigger("Zoom");
            explosionParticle = Instantiate(GameController.Instance.explosionPrefab, GameController.Instance.latestBallComponent.transform.position + Vector3.back * 0.5f, Quaternion.identity) as GameObject;
            explosionParticle.GetComponent<ParticleSystem>().startColor = GameController.Instance.ballColor[GameController.Instance.latestBallComponent.FigureValue];
            explosionParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = GameController.Instance.ballColor[GameController.Instance.latestBallComponent.FigureValue];

            // AccountBallRetreat continues with the next ball while currentBallNumer is above 0.
            // At 0, the seal ball is spawned at the prefab's own position, with the sprite for the
            // surviving value.
            if (GameController.Instance.currentBallNumer > 0) {
                GameController.Instance.AccountBallRetreat();
            }else{
                //终局封链播放
                sealBall = Instantiate(GameController.Instance.sealBallPrefab, GameController.Instance.sealBallPrefab.transform.position, Quaternion.identity) as GameObject;
                sealBall.GetComponent<SpriteRenderer>().sprite = MyClass.BallSpriteResources[GameController.Instance.latestBallComponent.figureValue];
            }
        }

    }

    //封链结束
    public void SealEnd() {
        int indexTemp = 0;
        // Five bursts are spawned at the origin in the surviving ball's colour; the field keeps
        // only the last one.
        for (indexTemp = 0; indexTemp < 5; indexTemp++) {
            sealExplosionParticle = Instantiate(GameController.Instance.sealExplosionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            sealExplosionParticle.GetComponent<ParticleSystem>().startColor = GameController.Instance.ballColor[GameController.Instance.latestBallComponent.FigureValue];
            sealExplosionParticle.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = GameController.Instance.ballColor[GameController.Instance.latestBallComponent.FigureValue];
        }
    }

}
