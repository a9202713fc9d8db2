/*
 * Drives the in-game HUD. Start caches the singleton managers, wires the pause button, loads the
 * skin-unlock sprites and shifts the top UI on tall screens. It then sets up the panel for the
 * current mode (classic, infinite or story); each later enable repeats that per-mode setup,
 * including the background texture and background particle. Update refreshes the score and
 * progress slider every frame and maps the Android back key to pause. Skin unlocks are tracked in
 * PlayerPrefs through two per-skin flags: CheckSkinUnlockStatus sets "SkinUnlockShow_" when a
 * condition is met, and CheckSkinUnlockDisplay shows each newly flagged skin once, pausing the
 * game for two seconds. Public methods serve the revive panel, the story countdown, the diamond
 * count and the pause button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using lygame;

namespace EvriDor.UI
{
    /// <summary> 游戏中的界面UI脚本 </summary>
    public class LevelUI : MonoBehaviour
    {
        public RawImage bgImg;                  // 背景图片组件
        public Image pauseImg;                  // 暂停按钮图片组件
        public Image levelTitleBg;              // 关卡标题图片组件
        public Image progressBarBg;             // 进度条背景图片组件
        public Image sliderHandleImage;         // 拖动条图片组件
        public Text levelTxt;                   // 关卡数文本框
        public Text diamondNum;                 // 钻石数文本框
        public Text sumScore;                   // 分数文本框
        public Text remainTime;                 // 剩余时间文本框
        public Slider indicator;                // 关卡进度拖动条
        public GameObject scorePoint;           // 分数组件
        public GameObject levelShow;            // 关卡组件
        public GameObject revivePanel;          // 复活提示面板
        public Text prizeOfferText;             // 复活奖励提示文本框
        public Transform UICamera;              // UI相机
        public RectTransform handleSlideArea;	// 进度拖动条的滑动区域
        public RectTransform girlIndicator;     // 剧情模式中girl的标记
        public RawImage skinUnlockBg;           // 换皮显示的特效
        public Image skinUnlock;                // 皮肤解锁的图片组件
        public CutSceneController cutSceneCtrl; // 过场动画的脚本引用

        [Header("普通模式部分UI资源和参数")]
        public Sprite levelTitle_Universal;     // 关卡标题图片资源
        public Sprite progressBar_Universal;    // 进度条背景图片资源
        public Sprite sliderHandle_Universal;   // 拖动条图片资源

        [Header("剧情模式部分UI资源和参数")]
        public Sprite levelTitle_Story;         // 关卡标题图片资源
        public Sprite progressBar_Story;        // 进度条背景图片资源
        public Sprite sliderHandle_Story;       // 拖动条图片资源
        public Color timerTextColor;            // 倒计时文本颜色
        /// <summary>
        /// With the default of 3 the timer turns red at 4 seconds or less, because the check is
        /// seconds &lt;= countDownWarningTime + 1.
        /// </summary>
        public float countDownWarningTime = 3f; // 倒计时警告时间（红色字体）

        /// <summary>
        /// The particle object from the previous InitLevelInfo call is destroyed before a new one
        /// is made.
        /// </summary>
        private GameObject bgParObj;            // 背景粒子对象
        private GlobalManager globalManager;    // 全局管理类
        private GameController gameController;  // 游戏控制类
        private ResourcesManager resourcesManager;          // 资源管理类
        /// <summary>
        /// Used when the requested background name is empty or equal to this name.
        /// </summary>
        private string bgName = "gamepage_background1";     // 默认背景图片名
        /// <summary>
        /// Moves levelShow and sumScore down by this many units on screens 2160 or more pixels
        /// high.
        /// </summary>
        private float topMiddleOffset = 80f;    //  配合新分辨率，对Y轴偏移点做修正
        /// <summary>
        /// Keyed by skin name, built from SkinData.skinName starting at index 1; every skin loop in
        /// this class skips index 0.
        /// </summary>
        private Dictionary<string, Sprite> skinUnlockTextures;
        private bool isTextureLoaded = false;

        private void OnEnable()
        {
            // The first enable comes before Start, while globalManager is still null, so setup
            // waits for Start; later enables redo the per-mode setup.
            if (globalManager)
            {
                InitLevelInfo();
            }
        }

        private void Start()
        {
            // Order matters: InitEvent fills the manager references the other steps use, and
            // LoadTextures must come before InitLevelInfo because classic setup can start
            // SkinUnlockDisplay, which reads skinUnlockTextures before its first yield.
            InitEvent();                // 初始化事件
            LoadTextures();             // 加载公用图片
            CheckTopUIPosition();       // 根据分辨率修改UI的布局
            InitLevelInfo();            // 初始化和关卡设置信息
        }
        private void Update()
        {
            // Classic mode refreshes both score and progress, infinite mode only the score, and
            // story mode only the progress.
            if (gameController.CurrentGameMode == GameController.GameMode.Classic)
            {
                sumScore.text = globalManager.PlayerScore + string.Empty;
                indicator.value = globalManager.dataMgr.CurrentBlockCount;
            }
            else if (gameController.CurrentGameMode == GameController.GameMode.Infinite)
            {
                sumScore.text = globalManager.PlayerIniScore + string.Empty;
            }
            else if (gameController.CurrentGameMode == GameController.GameMode.Story)
            {
                indicator.value = globalManager.dataMgr.CurrentBlockCount;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the back key acts the same as the pause button.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OnPauseBtnClicked();
                }
            }

        }

        /// <summary> 初始化事件 </summary>
        private void InitEvent()
        {
            globalManager = GlobalManager.Instance;
            gameController = GameController.Instance;
            resourcesManager = ResourcesManager.Instance;

            // Existing listeners are removed first so that repeated calls do not stack duplicate
            // handlers.
            pauseImg.GetComponent<Button>().onClick.RemoveAllListeners();
            pauseImg.GetComponent<Button>().onClick.AddListener(OnPauseBtnClicked);
        }

        /// <summary> 点击暂停按钮后的响应 </summary>
        private void OnPauseBtnClicked()
        {
            globalManager.resMgr.pauseUIGO.SetActive(true);
            GameController.Instance.OnPauseGame();
        }

        
        /// <summary> 加载公用图片 </summary>
        private void LoadTextures()
        {
            if (!isTextureLoaded)
            {
                skinUnlockTextures = new Dictionary<string, Sprite>();
                // Each sprite is loaded as "choose_skin_" plus the skin name; a duplicate name in
                // SkinData.skinName would make Dictionary.Add throw.
                for (int i = 1; i < SkinData.skinName.Length; i++)
                {
                    string tempSkinName = SkinData.skinName[i];
                    skinUnlockTextures.Add(tempSkinName, resourcesManager.CreateSpriteObj("choose_skin_" + tempSkinName));
                }

                isTextureLoaded = true;
            }
        }

        /// <summary> 根据分辨率修改UI的布局 </summary>
        private void CheckTopUIPosition()
        {
            // Tests the display's resolution height, not the window's; below 2160 the layout is
            // left unchanged.
            if (Screen.currentResolution.height >= 2160)
            {
                RectTransform rectTransform_levelShow = levelShow.GetComponent<RectTransform>();
                rectTransform_levelShow.anchoredPosition = new Vector2(rectTransform_levelShow.anchoredPosition.x,
                    rectTransform_levelShow.anchoredPosition.y - topMiddleOffset);

                RectTransform rectTransform_sumScore = sumScore.gameObject.GetComponent<RectTransform>();
                rectTransform_sumScore.anchoredPosition = new Vector2(rectTransform_sumScore.anchoredPosition.x,
                    rectTransform_sumScore.anchoredPosition.y - topMiddleOffset);
            }
        }

        /// <summary> 初始化和关卡设置信息 </summary>
        private void InitLevelInfo()
        {
            if (gameController.CurrentGameMode == GameController.GameMode.Classic)//经典模式
            {
                sumScore.gameObject.SetActive(true);
                remainTime.gameObject.SetActive(false);
                girlIndicator.gameObject.SetActive(false);
                indicator.gameObject.SetActive(true);

                // For example, CurrentFloorAmount 20 gives a slider range of 0 to 19.
                indicator.maxValue = globalManager.dataMgr.CurrentFloorAmount - 1;          // 设置关卡进度拖动条(滑动条)的最大值和最小值
                indicator.minValue = 0;                                                     // -1是因为:fixWall不算在关卡进度拖动条(滑动条)的范围之内
                indicator.value = 0;
               
                SetLevelTxt(globalManager.dataMgr.CurrentLevelID + string.Empty);           // 设置关卡数字
                levelTitleBg.sprite = levelTitle_Universal;                                 // 设置关卡标题图片
                levelTitleBg.SetNativeSize();
                progressBarBg.sprite = progressBar_Universal;                               // 设置关卡进度条背景                                                                                     
                sliderHandleImage.sprite = sliderHandle_Universal;                          // 设置关卡进度条的拖动手柄

                CheckSkinUnlockStatus();                                                    // 检查皮肤解锁情况
                // Must run after CheckSkinUnlockStatus, since it acts on the show flags that
                // method has just set.
                CheckSkinUnlockDisplay();                                                   // 检查是否需要展现解锁皮肤
            }
            else if (gameController.CurrentGameMode == GameController.GameMode.Infinite)//梦回栖霞
            {
                sumScore.gameObject.SetActive(true);
                remainTime.gameObject.SetActive(false);
                girlIndicator.gameObject.SetActive(false);
                indicator.gameObject.SetActive(false);

                SetLevelTxt("无尽模式");
                levelTitleBg.sprite = levelTitle_Universal;                                 // 设置关卡标题图片
                levelTitleBg.SetNativeSize();
                progressBarBg.sprite = progressBar_Universal;                               // 设置关卡进度条背景                                                                                     
                sliderHandleImage.sprite = sliderHandle_Universal;                          // 设置关卡进度条的拖动手柄

                // Infinite mode rechecks unlocks every 0.1 seconds while the HUD is active,
                // instead of checking once, so an unlock reached during play is shown; OnDisable
                // stops the coroutine.
                StartCoroutine(MonitorSkinUnlock());
            }
            else if (gameController.CurrentGameMode == GameController.GameMode.Story)//一往情深
            {
                // Story mode hides the score, shows the timer, and places girlIndicator through
                // SetGirlIndicator.
                sumScore.gameObject.SetActive(false);
                remainTime.gameObject.SetActive(true);
                indicator.gameObject.SetActive(true);

                indicator.maxValue = globalManager.dataMgr.CurrentFloorAmount - 1;          // 设置关卡进度拖动条(滑动条)的最大值和最小值
                indicator.minValue = 0;                                                     // -1是因为:fixWall不算在关卡进度拖动条(滑动条)的范围之内
                indicator.value = 0;

                SetLevelTxt("一往情深");                                                     // 设置关卡标题
                levelTitleBg.sprite = levelTitle_Story;                                     // 设置关卡标题图片
                levelTitleBg.SetNativeSize();
                progressBarBg.sprite = progressBar_Story;                                   // 设置关卡进度条背景                                                                                     
                sliderHandleImage.sprite = sliderHandle_Story;                              // 设置关卡进度条的拖动手柄
                SetGirlIndicator();
            }

            UpdateDiamondNum();

            // The background texture and particle are set for every mode after the mode-specific
            // setup.
            SetBgTexture(globalManager.dataMgr.CurrentBgFiles);
            if (bgParObj != null) Destroy(bgParObj);

            bgParObj = Instantiate(globalManager.resMgr.CreateBgParticle(globalManager.dataMgr.CurrentBgFiles));
            // The particle is parented under the level UI object's second child.
            bgParObj.transform.SetParent(globalManager.resMgr.levelUIGO.transform.GetChild(1));
            
            // The particle's depth depends on which background is in use; any name other than the
            // two listed gets -900.
            if (globalManager.dataMgr.CurrentBgFiles == "gamepage_background1")
                bgParObj.transform.localPosition = new Vector3(0, 0, -75);
            else if(globalManager.dataMgr.CurrentBgFiles == "gamepage_background2")
                bgParObj.transform.localPosition = new Vector3(0, 0, -950);
            else
                bgParObj.transform.localPosition = new Vector3(0, 0, -900);
            bgParObj.transform.localScale = Vector3.one;
        }

        /// <summary> 设置关卡数字文本框 </summary>
        private void SetLevelTxt(string levelNum)
        {
            // A mode outside the three checked here leaves the label empty.
            string level = string.Empty;
            if (gameController.CurrentGameMode == GameController.GameMode.Classic)
            {
                // For example, "5" becomes "第5关".
                level = string.Format("第{0}关", levelNum);
            }
            else if(gameController.CurrentGameMode == GameController.GameMode.Infinite || gameController.CurrentGameMode == GameController.GameMode.Story)
            {
                level = levelNum;
            }
            levelTxt.text = level;
        }

        /// <summary> 设置剧情关卡中女生位置标识 </summary>
        private void SetGirlIndicator()
        {
            girlIndicator.gameObject.SetActive(true);
            float sliderAreaHeight = handleSlideArea.sizeDelta.y;
            // The float cast prevents integer division; for example, an area height of 600, girl
            // floor 5 and 21 floors give 600 * 5 / 20 = 150, placing the marker at y = -150.
            float offset = sliderAreaHeight * ((float)globalManager.dataMgr.CurrentFloorOfGirl / (globalManager.dataMgr.CurrentFloorAmount - 1));
            girlIndicator.anchoredPosition = new Vector2(girlIndicator.anchoredPosition.x, -offset);
        }

        /// <summary> 检查皮肤是否解锁条件被满足 </summary>
        private void CheckSkinUnlockStatus()
        {
            for (int i = 1; i < SkinData.skinName.Length; i++)
            {
                string tempSkinName = SkinData.skinName[i];
                string tempCondition = SkinData.GetSkinConditions()[tempSkinName];
                // A condition is split at commas; the first part picks the check and the second is
                // the threshold parsed as an integer, and any other condition type is ignored.
                string[] conditionInfo = tempCondition.Split(',');
                switch (conditionInfo[0])
                {
                    case "Level":
                        // "Level" conditions are checked only in classic mode and "IniScore" only
                        // in infinite mode.
                        if (gameController.CurrentGameMode == GameController.GameMode.Classic)
                        {
                            if (PlayerPrefs.HasKey("HighestLevel"))
                            {
                                int myHighestLevel = PlayerPrefs.GetInt("HighestLevel");
                                // For example, with condition "Level,10" and a stored HighestLevel
                                // of 12 the show flag is set to 1; this method only ever sets the
                                // flag, never clears it.
                                if (myHighestLevel >= int.Parse(conditionInfo[1]))
                                {
                                    PlayerPrefs.SetInt("SkinUnlockShow_" + tempSkinName, 1);
                                }
                            }
                            else
                                Debug.LogWarning("PlayerPrefs does not contain HighestLevel!");

                        }
                        break;
                    case "IniScore":
                        if (gameController.CurrentGameMode == GameController.GameMode.Infinite)
                        {
                            // The infinite best score is stored as a string and parsed before it
                            // is compared with the threshold.
                            string highestScore = globalManager.dataMgr.UserInfo.score;
                            if (!string.IsNullOrEmpty(highestScore))
                            {
                                if(int.Parse(highestScore) >= int.Parse(conditionInfo[1]))
                                {
                                    PlayerPrefs.SetInt("SkinUnlockShow_" + tempSkinName, 1);
                                }
                            }
                            else
                                Debug.LogWarning("UserInfo does not contain infinite mode's highestScore!");
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary> 检查是否需要展现解锁皮肤 </summary>
        private void CheckSkinUnlockDisplay()
        {
            for (int i = 1; i < SkinData.skinName.Length; i++)
            {
                string tempSkinName = SkinData.skinName[i];
                // PlayerPrefs.GetInt returns 0 for a missing key, so a skin with no flag counts as
                // not unlocked; while a skin's show flag is not 1, its shown flag is reset to 0.
                if (PlayerPrefs.GetInt("SkinUnlockShow_" + tempSkinName) == 1)
                {
                    if (PlayerPrefs.GetInt("SkinUnlockHasShown_" + tempSkinName) == 0)      // PlayerPrefs中是0则表示没有被展示过
                    {
                        StartCoroutine(SkinUnlockDisplay(tempSkinName));
                        // The shown flag is written as soon as the display starts, so the
                        // 0.1-second poll in infinite mode does not start it again.
                        PlayerPrefs.SetInt("SkinUnlockHasShown_" + tempSkinName, 1);        // 表示已经被展示过
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("SkinUnlockHasShown_" + tempSkinName, 0);
                }
            }
        }

        /// <summary> 展示可能解锁的皮肤 </summary>
        private IEnumerator SkinUnlockDisplay(string skinName)
        {
            // The wait uses real time, so it still ends even if pausing stops scaled time.
            gameController.OnPauseGame();
            skinUnlock.sprite = skinUnlockTextures[skinName];
            skinUnlockBg.gameObject.SetActive(true);

            yield return new WaitForSecondsRealtime(2f);

            skinUnlockBg.gameObject.SetActive(false);
            gameController.OnResumeGame();
        }

        /// <summary> 持续检查是否需要展现解锁皮肤 </summary>
        private IEnumerator MonitorSkinUnlock()
        {
            // Runs until StopAllCoroutines in OnDisable ends it.
            while (true)
            {
                CheckSkinUnlockStatus();
                CheckSkinUnlockDisplay();
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary> 更新钻石数量 </summary>
        public void UpdateDiamondNum()
        {
            // Shows the count of goods 1001 for Tools.Tools.mode_id, as returned by LyGameRank.
            diamondNum.text =string.Empty+ lygame.LyGameRank.getSelfGoods(Tools.Tools.mode_id, 1001, 0);
        }

        /// <summary> 更新剧情模式的剩余时间 </summary>
        public void UpdateRemainTime(float seconds)
        {
            if (seconds <= countDownWarningTime + 1)
            {
                remainTime.color = Color.red;
            }
            else
            {
                remainTime.color = timerTextColor;
            }


            string seStr = "00";
            // For example, 125.7 seconds gives minutes 2 and secondsInt 5, shown as "2 : 05"; 60.0
            // gives "1 : 00".
            int secondsInt = Mathf.FloorToInt(seconds % 60);
            if (secondsInt == 0)
            {
                seStr = "00";
            }
            else if (secondsInt < 10)
            {
                seStr = "0" + secondsInt;
            }
            else
            {
                seStr = string.Empty + secondsInt;
            }

            //剩余时间倒数
            remainTime.text = string.Empty + Mathf.FloorToInt(seconds / 60) + " : " + seStr;
        }

        public void DisplaySkinUnlock(string skinName)
        {
            // Uses the same once-only flag as CheckSkinUnlockDisplay, so a skin already shown by
            // either path is not shown again.
            if (PlayerPrefs.GetInt("SkinUnlockHasShown_" + skinName) == 1)
            {
                Debug.Log("Skin " + skinName + " has been displayed before. Won't display it again!");
            }
            else
            {
                StartCoroutine(SkinUnlockDisplay(skinName));
                PlayerPrefs.SetInt("SkinUnlockHasShown_" + skinName, 1);        // 表示已经被展示过
            }
                
        }

        /// <summary> 激活复活面板 </summary>
        public void EnableRevivePanel(string revivePrize)
        {
            revivePanel.SetActive(true);
            prizeOfferText.text = "是否花费" + revivePrize + "个      复活？";

        }

        /// <summary> 复活面板中"确定"按钮的操作 </summary>
        public void OnReviveConfirm()
        {
            revivePanel.SetActive(false);
            // Both revive buttons hide the panel first; confirm revives the player and cancel ends
            // the game.
            globalManager.playerScript.Revive();
            Debug.Log("Revive!");
        }

        /// <summary> 复活面板中"取消"按钮的操作 </summary>
        public void OnReviveCancel()
        {
            revivePanel.SetActive(false);
            //游戏失败
            globalManager.playerScript.GameOver();
            Debug.Log("Cancel Revive.");
        }


        /// <summary> 设置背景图片 </summary>
        public void SetBgTexture(string bgStr)
        {
            Texture bgTexture = null;
            // An empty name or the default name loads the default texture; if loading returns
            // null, the current texture is kept.
            if (!string.IsNullOrEmpty(bgStr)&& !bgStr.Equals(bgName))
            {
                bgTexture = globalManager.resMgr.CreateTextureObj(bgStr);
            }
            else
            {
                bgTexture = globalManager.resMgr.CreateTextureObj(bgName);
            }
            if (bgTexture != null)
            {
                bgImg.texture = bgTexture;
            }
        }

        /// <summary> 是否启用暂停按钮 </summary>
        public void EnablePauseBtn(bool isEnable)
        {
            if (isEnable)
                pauseImg.gameObject.SetActive(true);
            else
                pauseImg.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            // Stops MonitorSkinUnlock and any SkinUnlockDisplay that is still running.
            StopAllCoroutines();
        }

    }
}
