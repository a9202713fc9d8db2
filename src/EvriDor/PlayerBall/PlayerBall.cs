/*
 * Drives the bouncing player ball and turns its contacts into game events. Ground hits reset the
 * combo, relaunch the ball upward at a fixed speed and spawn splash effects. Break triggers grow
 * the combo and award score. Death obstacles end the run or offer a paid revive, and the Finish
 * collider starts a coroutine that advances to the next level. Game mode, game state, scores and
 * the invincibility flag are shared through the GlobalManager and DataManager singletons, while
 * VfxUpdate picks the trail and material each frame from the combo count and that flag. The revive
 * counters stay zero until InitializeGameData runs, so a death before that goes straight to
 * GameOver.
 */
using UnityEngine;
using EvriDor.Managers;
using EvriDor.Tools;
using UnityEngine.UI;
using System.Collections;
using lygame;
using System.Collections.Generic;

namespace EvriDor.PlayerBall
{
    public class PlayerBall : MonoBehaviour,IMsgReceiver
    {
        /// <summary>
        /// Seconds InvincibleEffect waits before turning the collider from a trigger back into a
        /// solid collider.
        /// </summary>
        public float invincibleDuration = 3f;
        /// <summary>
        /// Upward speed set on every Ground contact; InitializeGameData replaces this default and
        /// AdjustVelocityY scales it.
        /// </summary>
        private float playerVelocityY = 118f;
        /// <summary>
        /// Chained break triggers needed for invincibility; VfxUpdate shows the combo trail one
        /// block earlier, e.g. with 3 the combo trail appears at 2 and invincibility at 3.
        /// </summary>
        private int invincibleCombos = 3;
        /// <summary>
        /// Vertical gap LateUpdate keeps between the ball and the camera once the camera follows.
        /// </summary>
        private float camPosOffset = 50f;

        //Effects related
        public GameObject normalTrailEffect;
        public Material normalMat;

        public GameObject comboTrailEffect;

        public GameObject invincibleTrailEffect;//Vfx when invincible.
        public Material invincibleMat;

        public ParticleSystem ballSplash;
        public ParticleSystem ballBloodBlock;

        /// <summary>
        /// Break triggers passed since the last Ground or Finish contact or GameOver; drives the
        /// score multiplier, invincibility and the trail choice.
        /// </summary>
        private int comboBlockCount = 0;
        private int blockCount = 0;

        /// <summary>
        /// score and iniScore are zeroed at the start of each CalculateScore, so they hold only the
        /// latest award.
        /// </summary>
        private int score;
        private int iniScore;
        private int iniBlockCount;
        /// <summary>
        /// Seconds accumulated while Playing in Infinite mode, copied into PlayerIniTime.
        /// </summary>
        private float gameTime;
        /// <summary>
        /// Set on the first Finish contact and cleared at the end of StartNextLevel, so repeated
        /// Finish contacts during the delay start no second coroutine.
        /// </summary>
        private bool isLevelPass;

        /// <summary>
        /// Prefab with a Text component, spawned under scorePoint to show each award.
        /// </summary>
        public GameObject scoreTxtObj;
        private Transform scorePoint;
        private Rigidbody playerRigidbody;
        private Collider playerCollider;
        private MeshRenderer playerRenderer;
        private AudioSource sfxAudio;

        //Game Managers
        GlobalManager globalMgr;
        DataManager dataMgr;

        private EvriDor.UI.MainUI mainUIScript;
        WinUI winUIScript;

        public ParticleSystem particle;
        /// <summary>
        /// Latest splash instance; every splash is parented under parPoint.
        /// </summary>
        private ParticleSystem ps = null;
        public ParticleSystem xuekuai;
        private ParticleSystem bloodBlock = null;
        private TrailRenderer normalTrailRenderer;
        public Transform particalesPoint;
        /// <summary>
        /// Created once on the first ground splash and reused as the parent for all later splashes.
        /// </summary>
        private Transform parPoint=null;

        /// <summary>
        /// Source of the random yaw for blood block effects.
        /// </summary>
        System.Random rd;

        /// <summary>
        /// These two flags record which trail set is active so VfxUpdate toggles objects only when
        /// the state changes.
        /// </summary>
        bool isComboVfx = false;
        bool isInvincibleVfx = false;
        Transform mainCam;

        /// <summary>
        /// totalReviveTimes is the number of prize entries and currentReviveTimes counts down from
        /// it; their difference indexes the next prize, e.g. with 3 prizes the first death uses
        /// index 0 and the second index 1.
        /// </summary>
        int totalReviveTimes;
        int currentReviveTimes;
        int currentRevivePrize;
        


        /// <summary>
        /// The trail renderer is fetched by position, as the first child of the first child, so
        /// that hierarchy must stay in place.
        /// </summary>
        void Awake()
        {
            playerRigidbody = this.gameObject.GetComponent<Rigidbody>();
            playerRenderer = this.gameObject.GetComponent<MeshRenderer>();
            playerCollider = this.gameObject.GetComponent<SphereCollider>();
            sfxAudio = this.gameObject.GetComponent<AudioSource>();
            normalTrailRenderer = this.transform.GetChild(0).GetChild(0).GetComponent<TrailRenderer>();
        }

        /// <summary>
        /// OnEnable runs before Start, so Start can rely on globalMgr here; the null checks skip
        /// repeat lookups when the object is re-enabled.
        /// </summary>
        void OnEnable()
        {
            if (globalMgr == null)
                globalMgr = WSingleton<GlobalManager>.Instance;

            if (dataMgr == null)
                dataMgr = WSingleton<DataManager>.Instance;

            if(mainUIScript == null)
                mainUIScript = globalMgr.resMgr.mainUIGO.GetComponent<EvriDor.UI.MainUI>();
        }

        // Use this for initialization
        void Start()
        {
            mainCam = globalMgr.camMgr.mainCamGo.transform;
            scorePoint = globalMgr.resMgr.scorePointGO.transform;
            comboBlockCount = 0;//combo should start from 0 每次重新开始游戏都从 0 开始,
            rd = new System.Random();
            InitEventListener();
            // A saved volume overrides the AudioSource only if the key exists.
            if (PlayerPrefs.HasKey("SET_SOUND"))
            {
                sfxAudio.volume = PlayerPrefs.GetFloat("SET_SOUND");
            }
        }
        #region event listeners
        void InitEventListener()
        {
            // Lets a sound setting change update this ball's volume while it is running.
            MsgDispatcher.RegisterLogicMsg(this, "EVENTNAME_SET_SOUND", this.SetSoundVolume);
        }

        /// <summary>
        /// Each argument is unboxed as a float, so the last argument wins and a non-float argument
        /// throws InvalidCastException.
        /// </summary>
        void SetSoundVolume(params object[] args)
        {
            foreach(var element in args)
            {
                sfxAudio.volume = (float)element;
            }
        }
        #endregion
        //Physics
        void OnTriggerEnter(Collider other)
        {
            // The combo is incremented before CalculateScore, so the first block of a chain scores
            // with combo 1; DataManager's counters advance alongside the local one.
            if (other.tag == "BreakTrigger")
            {
                comboBlockCount++;
                CalculateScore();
                globalMgr.dataMgr.CurrentBlockCount++;
                globalMgr.dataMgr.CurrentIniBlockCount++;
                globalMgr.dataMgr.CurrentComboBlockCount++;
            }
            else if (other.tag == "Obstacle_Death" && !globalMgr.IsPlayerInvincible)
            {
                // Death obstacles are ignored while the invincibility flag is set; Story mode has
                // no revive, and the other modes go through CheckRevive.
                if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story)
                {
                    GameOver();
                }else
                    CheckRevive();

            }
            else if (other.tag == "Prop_Invincible")//get invincible buff
            {
                ActivateInvincibleEffect();
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            // The sound is stopped first so a new bounce restarts it from the beginning.
            if (collision.collider.tag == "Ground")
            {
                sfxAudio.Stop();
                // In the End state no effects spawn, but the combo reset and bounce below still
                // apply.
                if (globalMgr.gameCtrl.CurGameState != GameController.GameState.End)
                {
                    // Effects spawn one unit above the first contact point.
                    ContactPoint contact = collision.contacts[0];
                    Vector3 pos = new Vector3(contact.point.x, contact.point.y + 1, contact.point.z);

                    float randomNum = rd.Next(0, 360);

                    // The splash is rotated -90 degrees on X; the blood block gets a random yaw
                    // from 0 to 359, since Next excludes its upper bound.
                    ps = Instantiate<ParticleSystem>(dataMgr.CurrentBallSplash, pos, Quaternion.Euler(new Vector3(-90, 0, 0)));
                    bloodBlock = Instantiate<ParticleSystem>(dataMgr.CurrentBallBloodBlock, pos, Quaternion.Euler(new Vector3(0, randomNum, 0)));
                    if (parPoint == null)
                    {
                        parPoint = Instantiate<Transform>(particalesPoint);
                        parPoint.name = "parPoint";
                    }
                    ps.transform.SetParent(parPoint);

                    // Parenting the blood block to the hit object's first child makes the mark
                    // move with that object.
                    bloodBlock.transform.SetParent(collision.transform.GetChild(0));

                    // Stop before Play restarts the new splash from its first frame.
                    ps.Stop();
                    if (globalMgr.IsSoundPlay)
                    {
                        sfxAudio.Play();
                    }

                    ps.Play();
                }
                // Landing breaks the chain, and the velocity is set rather than added, so every
                // bounce starts at the same speed however fast the ball fell.
                comboBlockCount = 0;
                playerRigidbody.velocity = new Vector3(0, playerVelocityY, 0);
            }
            else if (collision.collider.tag == "Finish")
            {
                // Finish ends the run: combo and visuals are reset before the game controller is
                // told the game ended.
                comboBlockCount = 0;

                ResetPlayerMatAndVfx();

                globalMgr.gameCtrl.OnGameEnd();

                globalMgr.resMgr.levelItemsGO.SetActive(false);

                // Level mode reports analytics and shows the win UI; Story mode only schedules the
                // next level.
                if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level)
                {
                    LyAnalytics.finishLevel("level_" + globalMgr.dataMgr.CurrentLevelID, globalMgr.PlayerScore+ "");
                    globalMgr.resMgr.winUIGO.SetActive(true);

                    if (!isLevelPass)
                    {
                        isLevelPass = true;
                        normalTrailEffect.SetActive(true);
                        // The coroutine is started by name with a 3.8 second delay.
                        StartCoroutine("StartNextLevel", 3.8f);
                    }
                }else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story)
                {
                    if (!isLevelPass)
                    {
                        isLevelPass = true;
                        normalTrailEffect.SetActive(true);
                        StartCoroutine("StartNextLevel", 3.8f);
                        Debug.Log("Story Mode passed!");
                    }
                }
            }
            // The combo is pushed to DataManager after every collision, including ones that match
            // neither tag.
            globalMgr.dataMgr.SetComboBlockCount(comboBlockCount);

        }

        // Update is called once per frame
        void Update()
        {
            // Visuals update every frame whatever the game state.
            VfxUpdate();
            if (globalMgr.gameCtrl.CurGameState == GameController.GameState.Playing)
            {
                if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
                {
                    // Infinite mode counts time up; Story mode counts it down only while
                    // IsCountDown is set and calls GameOver once it drops below zero.
                    gameTime += Time.deltaTime;
                    globalMgr.PlayerIniTime = gameTime;
                }else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story)
                {
                    if (globalMgr.IsCountDown)
                    {
                        globalMgr.PlayerRemainTime -= Time.deltaTime;

                        mainUIScript.levelUI.UpdateRemainTime(globalMgr.PlayerRemainTime);

                        if (globalMgr.PlayerRemainTime < 0)
                        {
                            GameOver();
                        }
                    }
                }

            }
        }


        void LateUpdate()//lateupdate the camera relative to the player's movement.
        {
            // Camera y becomes min(ballY, camY - offset) + offset, so the camera only moves down.
            // With camera at 200, a ball at 140 gives min(140, 150) + 50 = 190, while a ball at
            // 160 gives 150 + 50 = 200 and the camera stays. X is fixed at 0 and z at 127.
            if (globalMgr.IsCameraFollowing && globalMgr.gameCtrl.CurGameState == GameController.GameState.Playing)
            {
                //Adjust camera position with the player.  
                mainCam.position = new Vector3(0, Mathf.Min(transform.position.y, mainCam.position.y - camPosOffset) + camPosOffset, 127f);
            }

        }

        /// <summary>
        /// Looks up the price for this revive and compares it with the balance LyGameRank reports
        /// for item 1001. One revive is used up when the panel is shown, before any payment in
        /// Revive, and the game is paused meanwhile.
        /// </summary>
        void CheckRevive()
        {
            if (currentReviveTimes > 0)
            {
                currentRevivePrize = WSingleton<DataSetter>.Instance.diamond_RevivePrizes[totalReviveTimes - currentReviveTimes];
                if (LyGameRank.getSelfGoods(Tools.Tools.mode_id, 1001, 0) >= currentRevivePrize)
                {
                    mainUIScript.levelUI.EnableRevivePanel(currentRevivePrize.ToString());

                    currentReviveTimes--;
                    globalMgr.gameCtrl.OnPauseGame();
                    Debug.Log("Revive checked, is able to revive!");
                }
                else
                {
                    GameOver();
                    Debug.Log("Revive checked, can't revive, insufficient Diamonds.");
                }
            }
            else
            {
                GameOver();
                Debug.Log("Revive checked, can't revive, ran out of reviveTimes.");
            }
        }
        void VfxUpdate()
        {
            //Change material in case condition satisfied.
            if (comboBlockCount >= invincibleCombos - 1)
            {
                // The combo trail appears at invincibleCombos - 1 chained blocks; the else branch
                // keeps it while the invincibility flag is set.
                if (!isComboVfx)
                {
                    normalTrailEffect.SetActive(false);
                    comboTrailEffect.SetActive(true);
                    isComboVfx = true;
                }
            }
            else
            {
                if (!globalMgr.IsPlayerInvincible && isComboVfx)
                {
                    normalTrailEffect.SetActive(true);
                    comboTrailEffect.SetActive(false);
                    isComboVfx = false;
                }
            }

            // This runs after the combo branch, so invincibility overrides its trail choice in the
            // same frame. It turns on at the flag or invincibleCombos chained blocks, and turns off
            // only when the flag is clear and the combo is below invincibleCombos - 1.
            if (globalMgr.IsPlayerInvincible || comboBlockCount >= invincibleCombos)
            {
                if (!isInvincibleVfx)
                {
                    normalTrailEffect.SetActive(false);
                    comboTrailEffect.SetActive(false);
                    invincibleTrailEffect.SetActive(true);
                    playerRenderer.material = invincibleMat;
                    // Setting isComboVfx here stops the combo branch from putting the combo trail
                    // over the invincible trail when the combo reaches its threshold.
                    isComboVfx = true;
                    isInvincibleVfx = true;
                }
            }
            else
            {
                if (!globalMgr.IsPlayerInvincible && comboBlockCount < invincibleCombos - 1 && isInvincibleVfx)
                {
                    normalTrailEffect.SetActive(true);
                    comboTrailEffect.SetActive(false);
                    invincibleTrailEffect.SetActive(false);
                    // Restores the DataManager's ball material rather than normalMat.
                    playerRenderer.material = globalMgr.dataMgr.CurrentBallMat;
                    isComboVfx = false;
                    isInvincibleVfx = false;
                }
            }
        }
        /// <summary>
        /// Level mode awards CurrentLevelID for combo 1 and CurrentLevelID times the combo from 2
        /// up, e.g. level 4 with combo 3 gives 12. Infinite mode uses CurrentIniComboCount as the
        /// base, and every 15 blocks that base rises by one. Because the check runs after the
        /// award, the raise applies from the next block. Story mode awards nothing, but every mode
        /// sets invincibility once the combo reaches invincibleCombos.
        /// </summary>
        void CalculateScore()
        {
            score = 0;
            iniScore = 0;

            if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level)
            {
                if (comboBlockCount < 2 && comboBlockCount > 0)
                {
                    score += globalMgr.dataMgr.CurrentLevelID;
                }
                else if (comboBlockCount >= 2)
                {
                    int curComboScore = globalMgr.dataMgr.CurrentLevelID * comboBlockCount;
                    score += curComboScore;
                }

                if (comboBlockCount >= invincibleCombos)
                {
                    globalMgr.IsPlayerInvincible = true;
                }

                globalMgr.PlayerScore += score;
            }else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
            {
                if (comboBlockCount < 2 && comboBlockCount > 0)
                {
                    iniScore += globalMgr.dataMgr.CurrentIniComboCount;
                }
                else if (comboBlockCount >= 2)
                {
                    iniScore += (globalMgr.dataMgr.CurrentIniComboCount * comboBlockCount);
                }

                iniBlockCount = globalMgr.dataMgr.CurrentIniBlockCount;
                if (iniBlockCount >= 15)
                {
                    iniBlockCount = 0;
                    globalMgr.dataMgr.CurrentIniBlockCount = 0;
                    globalMgr.dataMgr.CurrentIniComboCount += 1;
                }

                if (comboBlockCount >= invincibleCombos)
                {
                    globalMgr.IsPlayerInvincible = true;
                }

                globalMgr.PlayerIniScore += iniScore;
            }
            else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story)
            {
                if (comboBlockCount >= invincibleCombos)
                {
                    globalMgr.IsPlayerInvincible = true;
                }
            }



            // Only a positive award spawns a popup, so Story mode never shows one.
            if (score > 0 || iniScore > 0)
            {
                GameObject scoreObj = GameObject.Instantiate(scoreTxtObj, scorePoint.position, Quaternion.identity);

                if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level)
                {
                    scoreObj.GetComponent<Text>().text = "+" + score;
                }else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
                {
                    scoreObj.GetComponent<Text>().text = "+" + iniScore;
                }
                scoreObj.transform.SetParent(scorePoint);
            }

        }

        /// <summary>
        /// Forces the normal look and clears both flags so VfxUpdate starts again from the normal
        /// state.
        /// </summary>
        void ResetPlayerMatAndVfx()
        {
            isComboVfx = false;
            isInvincibleVfx = false;
            normalTrailEffect.SetActive(true);
            comboTrailEffect.SetActive(false);
            invincibleTrailEffect.SetActive(false);
            playerRenderer.material = globalMgr.dataMgr.CurrentBallMat;
        }

        /// <summary>
        /// While the collider is a trigger the ball passes through solid colliders; zeroing
        /// velocity drops the current bounce. After the delay the collider becomes solid again.
        /// </summary>
        IEnumerator InvincibleEffect(float duration)
        {
            playerCollider.isTrigger = true;
            playerRigidbody.velocity = Vector3.zero;

            globalMgr.IsPlayerInvincible = true;

            yield return new WaitForSeconds(duration);

            playerCollider.isTrigger = false;
        }

        /// <summary>
        /// After the delay, a player with HighestLevel of at least 2 or an infinite high score gets
        /// the level_win ad. Otherwise, when isComment returns true and the Minions flag is 0, the
        /// comment tip shows and the coroutine waits for it to close. Whichever path runs, the
        /// level ID then advances and the game restarts.
        /// </summary>
        IEnumerator StartNextLevel(float time)
        {
            yield return new WaitForSeconds(time);

            Debug.Log("=============================StartNextLevel Coroutine=========================");
            Debug.Log("HighestLevel = " + PlayerPrefs.GetInt("HighestLevel") + " UserInfo's score = " + dataMgr.UserInfo.score);

            if (PlayerPrefs.GetInt("HighestLevel") >= 2 || dataMgr.HasInfiniteHighScore())
            {
                LyAds.openAd("level_win", (bool isSuccess) =>
                {
                    if (isSuccess)
                    {
                        LyAnalytics.eventNum("count_level_win");
                    }
                }, null);

                Debug.Log("level_win Ad invoked.");

            }
            else if (LyGames.isComment())
            {
                if (PlayerPrefs.GetInt("SkinUnlockShow_Minions") == 0)
                {
                    if (winUIScript == null)
                    {
                        winUIScript = globalMgr.resMgr.winUIGO.GetComponent<WinUI>();
                    }
                    winUIScript.EnableCommentTip(true);
                    Debug.Log("Comment Tip enabled.");
                    // WaitUntil checks the flag once per frame, so the level change below waits
                    // for the tip to close.
                    yield return new WaitUntil(() => winUIScript.IsCommentTipClosed);
                    Debug.Log("Comment Tip disabled.");
                }
                else
                {
                    Debug.Log("User has unlocked Minions but the data are not recorded.");
                }
            }
            else
            {
                Debug.Log("All conditions not matched!");
            }

            globalMgr.dataMgr.CurrentLevelID += 1;
            LyAnalytics.startLevel("level_" + globalMgr.dataMgr.CurrentLevelID);
            globalMgr.gameCtrl.OnRestartGame();
            globalMgr.resMgr.winUIGO.SetActive(false);

            // Cleared last so a Finish contact during the wait cannot queue a second transition.
            isLevelPass = false;

        }

        /// <summary>
        /// Story mode copies the ball's own splash, blood block and material into DataManager.
        /// Other modes apply DataManager's chosen materials to the ball and trail. Clearing the
        /// trail removes the streak from the previous position.
        /// </summary>
        public void InitializePlayer()
        {
            playerCollider.isTrigger = false;//When restarted,reinit it.
            playerRigidbody.isKinematic = false;
            if(globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story)
            {
                dataMgr.CurrentBallSplash = ballSplash;
                dataMgr.CurrentBallBloodBlock = ballBloodBlock;
                dataMgr.CurrentBallMat = playerRenderer.material;
            }
            else
            {
                playerRenderer.material = dataMgr.CurrentBallMat;
                normalTrailRenderer.material = dataMgr.CurrentBallEffMat;
            }

            normalTrailRenderer.Clear();

            WSingleton<DataManager>.Instance.PlayerBallMat = normalMat;
        }

        //set initialized values.
        public void InitializeGameData()
        {
            // Reloads tuning values from DataSetter, which undoes any earlier AdjustVelocityY or
            // AdjustInvincibleComboCondition calls, and refills the revive counters.
            gameTime = 0;
            comboBlockCount = 0;
            playerVelocityY = WSingleton<DataSetter>.Instance.playerBounceVelocityY;
            invincibleCombos = WSingleton<DataSetter>.Instance.invincibleComboCondition;

            //Initialize revive related data
            totalReviveTimes = WSingleton<DataSetter>.Instance.diamond_RevivePrizes.Length;
            currentReviveTimes = totalReviveTimes;
            currentRevivePrize = 0;

            if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story)
            {
                // Story mode starts each run with the configured play time shown on the level UI.
                globalMgr.PlayerRemainTime = WSingleton<DataSetter>.Instance.playTime;
                mainUIScript.levelUI.UpdateRemainTime(globalMgr.PlayerRemainTime);
            }
        }

        public void SetKinematic(bool isKinematic)
        {
            playerRigidbody.isKinematic = isKinematic;
        }

        /// <summary>
        /// Each pickup starts its own coroutine; overlapping ones run together, and the first to
        /// finish makes the collider solid again.
        /// </summary>
        public void ActivateInvincibleEffect()
        {
            StartCoroutine(InvincibleEffect(invincibleDuration));
        }

        /// <summary>
        /// Scaling is multiplicative and compounds over calls, e.g. 118 with ratio 0.5 gives 59,
        /// and a second call gives 29.5.
        /// </summary>
        public void AdjustVelocityY(float ratio)
        {
            playerVelocityY *= ratio;
        }

        public void AdjustInvincibleComboCondition(int comboCondition)
        {
            invincibleCombos = comboCondition;
        }
        
        /// <summary>
        /// Spends the price chosen in CheckRevive. On success it resumes play, lifts the ball 16.4
        /// units and sets invincibility so the same obstacle does not kill it again; on failure it
        /// only shows a toast.
        /// </summary>
        public void Revive()
        {
            if (LyGameRank.useSelfGoods(Tools.Tools.mode_id, 1001, currentRevivePrize, 0))
            {
                globalMgr.gameCtrl.OnPlayGame();
                transform.Translate(new Vector3(0, 16.4f, 0));
                globalMgr.IsPlayerInvincible = true;

                mainUIScript.levelUI.UpdateDiamondNum();
            }
            else
            {
                //Display a warning "insufficient diamonds".
                LyGames.showToast("钻石不足");
            }
        }

        /// <summary>
        /// Freezes the ball, reports the run to analytics by mode and resets the combo and Infinite
        /// counters, with the base back to 1 and the block count back to 0. It then ends the game,
        /// records Infinite time and swaps the level items for the fail UI.
        /// </summary>
        public void GameOver()
        {
            playerRigidbody.isKinematic = true;

            if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level)
            {
                LyAnalytics.failLevel("level_" + globalMgr.dataMgr.CurrentLevelID, globalMgr.PlayerScore + "");
            }
            else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
            {
                Dictionary<string, string> param = new Dictionary<string, string>()
                {
                    {"score",globalMgr.PlayerIniScore+""}
                };
                LyAnalytics.eventValue("game_score", param, (int)globalMgr.PlayerIniTime);
            }

            //resume initial value.
            comboBlockCount = 0;
            globalMgr.dataMgr.CurrentIniComboCount = 1;
            globalMgr.dataMgr.SetComboBlockCount(comboBlockCount);
            globalMgr.dataMgr.CurrentIniBlockCount = 0;

            globalMgr.gameCtrl.OnGameEnd();

            if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
            {
                if (gameTime >= 0)
                {
                    globalMgr.PlayerIniTime = gameTime;
                }
                gameTime = 0;
            }

            globalMgr.resMgr.levelItemsGO.SetActive(false);

            globalMgr.resMgr.failUIGO.SetActive(true);
        }
    }

}
