/*
 * Shows the end-of-round panel for the classic, infinite and story modes. Each time it is enabled
 * it fills the score and best-score text for the current mode and shows either the classic/story
 * panel or the infinite panel. It then tells the game controller the game has ended and swaps the
 * main background music for this panel's own music. For classic and infinite modes it also
 * requests an ad. The buttons wired in Start return to the main UI, restart the game or open the
 * share flow, and OnDisable swaps the music back.
 */
using lygame;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using EvriDor.Tools;

namespace EvriDor.UI
{
    /// <summary> 失败界面UI脚本 </summary>
    public class FailUI : MonoBehaviour
    {
        public Text score;                                  // 分数
        public Text highScoreTxt;                           // 历史最高分
        public Button closeBtn;                             // 关闭按钮
        public Button replayBtn;                            // 再玩一次按钮
        public Button shareBtn;                             // 分享按钮
        public AudioSource bgMusic;                         // 背景音乐游戏物体
        public GameObject infinEnd;                         // 无尽模式结束显示界面
        public GameObject classicEnd;                       // 经典模式和剧情模式结束显示界面

        /// <summary>
        /// Set in OnEnable and read later by the button handlers and OnDisable.
        /// </summary>
        private GlobalManager glbMgr;                       // 引用全局管理类
        private GameUserInfo userInfo;                         // 游戏用户数据
        

        private void Start()
        {
            // Unity calls Start after the first OnEnable, so glbMgr is already set by the time any
            // of these listeners can fire.
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            replayBtn.onClick.AddListener(() =>
            {
                glbMgr.gameCtrl.OnRestartGame();
            });
            shareBtn.onClick.AddListener(OnShareBtnClicked);
        }
        private void OnEnable()
        {
            glbMgr = GlobalManager.Instance;
            userInfo= glbMgr.dataMgr.UserInfo;
            // Both result panels are hidden first, so only the one picked for the current mode
            // ends up visible; a mode outside the three branches leaves both hidden.
            classicEnd.SetActive(false);
            infinEnd.SetActive(false);
            if (glbMgr != null)
            {
                if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Classic)
                {
                    score.text = glbMgr.PlayerScore + string.Empty;
                    highScoreTxt.text = string.Format("历史最高分 {0}", glbMgr.PlayerHighestScore);
                    classicEnd.SetActive(true);
                }
                else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
                {
                    score.text = glbMgr.PlayerIniScore + string.Empty;
                    // With no loaded user record, the infinite best score falls back to the value
                    // held by the global manager; otherwise it comes from the user record's score
                    // field.
                    if (userInfo == null)
                    {
                        highScoreTxt.text = string.Format("历史最高分 {0}", glbMgr.PlayerIniHighScr);
                    }
                    else
                    {
                        highScoreTxt.text = string.Format("历史最高分 {0}", glbMgr.dataMgr.UserInfo.score);
                    }
                    infinEnd.SetActive(true);
                }
                else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story)
                {
                    score.text = glbMgr.PlayerScore + string.Empty;
                    // Story mode reuses the classic panel but puts its own label in front of
                    // PlayerHighestScore.
                    highScoreTxt.text = string.Format("剧情模式结束，分数： {0}", glbMgr.PlayerHighestScore);
                    classicEnd.SetActive(true);
                }
                
                // OnGameEnd runs on every enable, after the texts have been filled.
                glbMgr.gameCtrl.OnGameEnd();

                //播放背景音乐
                if (glbMgr.IsMusicPlay)
                {
                    // The main music is stopped before this panel's music starts, so the two never
                    // overlap, and the panel music copies the main volume.
                    glbMgr.resMgr.mainBGMusic.Stop();
                    bgMusic.volume = glbMgr.resMgr.mainBGMusic.volume;
                    bgMusic.Play();
                }

                if(glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Classic)
                {
                    // Each mode uses its own ad placement key, and story mode opens no ad; the
                    // analytics event is counted only when the ad callback reports success.
                    LyAds.openAd("level_fail", (bool isSuccess) =>
                    {
                        if (isSuccess)
                        {
                            LyAnalytics.eventNum("count_level_fail");
                        }
                    }, null);
                }
                else if(glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
                {
                    LyAds.openAd("long_level_fail", (bool isSuccess) =>
                    {
                        if (isSuccess)
                        {
                            LyAnalytics.eventNum("count_long_level_fail");
                        }
                    }, null);
                }
              
            }
            
            // The share button is shown only when sharing is both enabled and supported.
            shareBtn.gameObject.SetActive(LyShare.isEnableShare() && LyShare.isSupportShare());
            // All three buttons are reset to unit scale each time the panel is shown, so a scale
            // left over from an earlier showing does not carry over.
            shareBtn.transform.localScale = new Vector3(1f, 1f, 1f);
            replayBtn.transform.localScale = new Vector3(1f, 1f, 1f);
            closeBtn.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary> 点击关闭按钮后的响应 </summary>
        private void OnCloseBtnClicked()
        {
            // Closing hides the level UI, shows the main UI and then returns the controller to its
            // normal state.
            glbMgr.resMgr.levelUIGO.SetActive(false);
            glbMgr.resMgr.mainUIGO.SetActive(true);
            glbMgr.gameCtrl.OnNormal();
        }

        /// <summary> 点击分享按钮后的响应 </summary>
        private void OnShareBtnClicked()
        {
            // "share_start" is logged before the share attempt, and "share_suces" only on Success;
            // an unrecognized result shows the response's reason text as the toast.
            LyAnalytics.eventNum("share_start");
            LyShare.quickShare(
                (ShareResponse shareResponse) => {
                    switch (shareResponse.shareResult)
                    {
                        case ShareResult.Success:
                            LyGames.showToast("分享成功");
                            LyAnalytics.eventNum("share_suces");
                            break;
                        case ShareResult.Fail:
                            LyGames.showToast("分享失败");
                            break;
                        case ShareResult.Cancel:
                            LyGames.showToast("分享取消");
                            break;
                        default:
                            LyGames.showToast(shareResponse.reason);
                            break;
                    }
                }
            );
        }

        /// <summary> 是否启用关闭按钮 </summary>
        public void EnableCloseBtn(bool isEnable)
        {
            if(isEnable)
                closeBtn.gameObject.SetActive(true);
            else
                closeBtn.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            
            // Undoes the music swap from OnEnable, guarded by the same IsMusicPlay flag.
            if (glbMgr.IsMusicPlay)
            {
                bgMusic.Stop();
                GlobalManager.Instance.resMgr.mainBGMusic.Play();
            }
                
        }
    }
}
