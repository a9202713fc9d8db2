/*
 * Holds shared run state behind one singleton: the other managers, the player object and script,
 * the main UI, and the scores, timers and flags other code reads and writes. Best scores are
 * mirrored to PlayerPrefs and reloaded at singleton init, and the music and sound flags are read
 * from PlayerPrefs on every get. It builds the player ball from the current skin and destroys it
 * on teardown. It also runs Story-mode coroutines that freeze the ball during a cutscene and
 * release it once GameController reports Playing. Numeric event ids are turned into method calls
 * by enum name.
 */
using UnityEngine;
using System.Collections;
using EvriDor.PlayerBall;
using EvriDor.UI;

namespace EvriDor.Managers
{
    public class GlobalManager : WSingleton<GlobalManager>
    {
        public enum EventType
        {
            /// <summary>
            /// CallEvent invokes the method whose name equals a member's name, so each member here
            /// needs a matching method, such as CombineBalls.
            /// </summary>
            CombineBalls = 1
        }

        public GameObject playerGO;
        public TrailRenderer normalTrail;

        public ResourcesManager resMgr;
        public TerrainManager terrMgr;
        public DataManager dataMgr;
        public CameraManager camMgr;
        public GameController gameCtrl;

        public PlayerBall.PlayerBall playerScript;
        public MainUI mainUiScript;

        public float PlayerRemainTime { get; set; }

        private GameObject playerPrefab;

        private int playerScore;

        public int PlayerScore
        {
            get { return playerScore; }
            set
            {
                playerScore = value;
                // Every score change is offered to PlayerHighestScore, which keeps the larger
                // value, so resetting the score to 0 leaves the best score alone.
                PlayerHighestScore = value;
            }
        }

        private bool isCameraFollowing = true;

        public bool IsCameraFollowing
        {
            get { return isCameraFollowing; }
            set { isCameraFollowing = value; }
        }

        private bool isPlayerInvincible;

        public bool IsPlayerInvincible
        {
            get { return isPlayerInvincible; }
            set { isPlayerInvincible = value; }
        }

        private bool isCountDown;

        public bool IsCountDown
        {
            get { return isCountDown; }
            set { isCountDown = value; }
        }

        private int playerHighestScore;

        public int PlayerHighestScore
        {
            get { return playerHighestScore; }
            set
            {
                if (value > playerHighestScore)
                {
                    playerHighestScore = value;
                }
                // The best score is saved on every set, even when unchanged; for example, a best
                // of 120 and a score of 80 store 120 again.
                PlayerPrefs.SetInt("playerHighestScore", playerHighestScore);
            }
        }

        private float playerBeyondNum;

        public float PlayerBeyondNum
        {
            get { return playerBeyondNum; }
            set { playerBeyondNum = value; }
        }

        private bool isMusicPlay = true;

        public bool IsMusicPlay
        {
            get
            {
                // The getter reloads the stored preference whenever the key exists, so that value
                // wins over whatever the setter last assigned. The field decides the result only
                // when no key is saved, and it defaults to true.
                if (PlayerPrefs.HasKey("IsMusic"))
                {
                    isMusicPlay = PlayerPrefs.GetInt("IsMusic") == 1;
                }
                return isMusicPlay;
            }
            set { isMusicPlay = value; }
        }

        private bool isSoundPlay = true;

        public bool IsSoundPlay
        {
            get
            {
                if (PlayerPrefs.HasKey("IsSound"))
                {
                    isSoundPlay = PlayerPrefs.GetInt("IsSound") == 1;
                }
                return isSoundPlay;
            }
            set { isSoundPlay = value; }
        }

        private bool isClassical = true;

        public bool IsClassical
        {
            get { return isClassical; }
            set { isClassical = value; }
        }

        private int playerIniScore;

        public int PlayerIniScore
        {
            get { return playerIniScore; }
            set
            {
                playerIniScore = value;
                // Unlike PlayerHighestScore, this best score is written to PlayerPrefs only when
                // it increases.
                PlayerIniHighScr = value;
            }
        }

        private int playerIniHighScr;

        public int PlayerIniHighScr
        {
            get { return playerIniHighScr; }
            set
            {
                if (value > playerIniHighScr)
                {
                    playerIniHighScr = value;
                    PlayerPrefs.SetInt("PlayerIniHighScr", PlayerIniHighScr);
                }
            }
        }

        private float playerIniTime;

        public float PlayerIniTime
        {
            get { return playerIniTime; }
            set { playerIniTime = value; }
        }

        private GlobalManager()
        {
        }

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            dataMgr = DataManager.Instance;
            resMgr = ResourcesManager.Instance;
            terrMgr = TerrainManager.Instance;
            camMgr = CameraManager.Instance;
            gameCtrl = GameController.Instance;

            /* Load player highest score */
            if (PlayerPrefs.HasKey("playerHighestScore"))
            {
                // Stored best scores go straight into the fields, bypassing the setters, so
                // nothing is written back at start-up.
                playerHighestScore = PlayerPrefs.GetInt("playerHighestScore");
            }

            /* Load player INI highest score */
            if (PlayerPrefs.HasKey("PlayerIniHighScr"))
            {
                playerIniHighScr = PlayerPrefs.GetInt("PlayerIniHighScr");
            }
        }

        public void InitSkin()
        {
            // All four lookups use the skin name at CurrentSkinIndex, which must be a valid index
            // into SkinData.skinName. The name is appended to "PlayerBall/", "splash_" and
            // "bloodBlock_".
            dataMgr.CurrentBallMat = resMgr.GetMaterial("PlayerBall/" +
                                                        SkinData.skinName[
                                                            dataMgr.CurrentSkinIndex]);
            dataMgr.CurrentBallEffMat =
                resMgr.GetBallEffMat(SkinData.skinName[dataMgr.CurrentSkinIndex]);
            dataMgr.CurrentBallSplash =
                resMgr.CreateParticleSystem("splash_" +
                                            SkinData.skinName[dataMgr.CurrentSkinIndex]);
            dataMgr.CurrentBallBloodBlock =
                resMgr.CreateParticleSystem("bloodBlock_" +
                                            SkinData.skinName[dataMgr.CurrentSkinIndex]);
            // Resets the ball model to the default; GameController.OnRestartGame replaces it for
            // Story mode after this call.
            dataMgr.CurrentPlayerBall = "PlayerBall_01";
        }

        public void InitPlayer()
        {
            // The ball is created only when missing. After DisablePlayer destroys it, Unity's
            // equality check reports null, so the next call rebuilds it from CurrentPlayerBall.
            // Otherwise the existing ball is reused and only repositioned and reset.
            if (playerPrefab == null || playerGO == null)
            {
                playerPrefab = resMgr.CreateGameObject(dataMgr.CurrentPlayerBall);
                playerGO = GameObject.Instantiate(playerPrefab);
                playerGO.name = "PlayerBall";
                playerScript = playerGO.GetComponent<PlayerBall.PlayerBall>();
            }

            playerGO.transform.position = new Vector3(0f, 16.4f, 17.5f);
            playerGO.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

            // Clearing both scores through their setters keeps the saved best scores unchanged,
            // since 0 never exceeds them.
            PlayerScore = 0;
            PlayerIniScore = 0;
            PlayerIniTime = 0f;
            PlayerRemainTime = 0f;
            playerScript.InitializePlayer();
            playerGO.SetActive(true);
        }

        public void DisablePlayer()
        {
            if (playerGO != null)
            {
                GameObject.Destroy(playerGO);
            }

        }

        public void SetMainUIDiamondNum()
        {
            if (mainUiScript == null)
            {
                // mainUiScript is fetched lazily from the UI object held by the resource manager,
                // and AddDiamond relies on it already being set.
                mainUiScript = resMgr.mainUIGO.GetComponent<MainUI>();
            }
            mainUiScript.UpdateDiamondNum();
        }
        public void AddDiamond(int diamondNum)
        {
            // Uses goods id 1001, the id InitRank gives a default count, then refreshes the level
            // UI's diamond display.
            lygame.LyGameRank.addSelfGoods(Tools.Tools.mode_id, 1001, diamondNum, 0);
            mainUiScript.levelUI.UpdateDiamondNum();
        }

        #region StoryMode Relative Methods
        public void PlayOpeningCutScene()
        {
            if (gameCtrl.CurrentGameMode == GameController.GameMode.Story)
            {
                StartCoroutine(OpeningCutSceneCoroutine());
            }
        }

        private IEnumerator OpeningCutSceneCoroutine()
        {
            // Stopping the countdown and making the ball kinematic hold the run still while the
            // opening cutscene plays.
            IsCountDown = false;
            playerScript.SetKinematic(true);
            mainUiScript.levelUI.cutSceneCtrl.PlayOpeningCutScene();
            Debug.Log("Playing CutScene.");
            // Checked each frame until GameController enters Playing, for example through
            // OnResumeGame or OnPlayGame.
            yield return new WaitUntil(() => gameCtrl.CurGameState == GameController.GameState.Playing);
            IsCountDown = true;
            playerScript.SetKinematic(false);
            Debug.Log("CutScene finished playing.");
        }
        public void CombineBalls()
        {
            if (gameCtrl.CurrentGameMode == GameController.GameMode.Story)
            {
                StartCoroutine(CombineBallsCoroutine());
            }
        }

        private IEnumerator CombineBallsCoroutine()
        {
            // WaitForSeconds uses scaled time, so a pause during this half second delays the
            // combine cutscene.
            yield return new WaitForSeconds(0.5f);
            playerScript.SetKinematic(true);

            mainUiScript.levelUI.cutSceneCtrl.PlayCombineCutScene();
            Debug.Log("Combination animation!");
            yield return new WaitUntil(() => gameCtrl.CurGameState == GameController.GameState.Playing);

            playerScript.SetKinematic(false);
            // After the combine cutscene, the ball's vertical speed is rescaled and its
            // invincibility combo threshold switches to the Story value from DataSetter.
            // Invincibility is then turned on.
            playerScript.AdjustVelocityY(DataSetter.Instance.playerBounceVelocityAdjustRatio);
            playerScript.AdjustInvincibleComboCondition(DataSetter.Instance.invincibleComboCondition_StoryMode);
            IsPlayerInvincible = true;
            Debug.Log("CombineBalls called!");
        }

        #endregion
        #region CallEvent
        public void CallEvent(string eventID)
        {
            // The id is parsed as an integer and mapped to an EventType name, so "1" invokes
            // CombineBalls on this object; a non-numeric id makes int.Parse throw.
            string eventName = System.Enum.GetName(typeof(EventType), int.Parse(eventID));
            Invoke(eventName, 0);
        }

        #endregion
    }
}
