/*
 * Shows the infinite-mode result panel. On each enable it shows the share button only where the
 * platform allows it and rebuilds the icons for up to the first three entries of the weekly rank
 * list from the data manager. It then submits the current score text to the rank service. Start
 * wires the replay, share and show-all-rank buttons. The icon objects from the previous showing
 * are kept in a three-slot array so they can be destroyed before the next rebuild.
 */
using lygame;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using EvriDor.Tools;

namespace EvriDor.UI
{
    public class InfinFailUI : MonoBehaviour
    {
        public Text scoreTxt;                                   // 分数
        public GameObject iconList;                             // 展示Icon的列表
        public GameObject iconItem;                             // 展示Icon的内部
        public Button replayBtn;                                // 再来一次按钮
        public Button shareBtn;                                 // 分享按钮
        public Button showAllRankBtn;                           // 展示全部排名按钮
        private GlobalManager glbMgr;                            // 全局Manager
        /// <summary>
        /// Holds the icons made by the last InitRankData call, one per slot, so the next enable can
        /// destroy them before building new ones.
        /// </summary>
        private GameObject[] items = new GameObject[3];          // 前三名对象
        private void OnEnable()
        {
            // The manager is looked up only on the first enable and reused on later ones.
            if (glbMgr == null)
            {
                glbMgr = GlobalManager.Instance;
            }
            InitData();                 // 初始化数据
            InitRankData();
            // Submits whatever text scoreTxt holds at the moment the panel is enabled.
            SetUserScore();             // 设置用户历史最高分
        }
        private void Start()
        {
            replayBtn.onClick.AddListener(() =>
            {
                glbMgr.gameCtrl.OnRestartGame();
            });
            shareBtn.onClick.AddListener(OnShareBtnClicked);
            showAllRankBtn.onClick.AddListener(OpenAllRank);
        }
        // 把所有的排行显示出来
        private void OpenAllRank() {
            // Opens the full ranking UI on top of this panel without hiding this panel.
            glbMgr.resMgr.rankUIGO.SetActive(true);
        }
        // 初始化数据
        private void InitData()
        {
            shareBtn.gameObject.SetActive(LyShare.isEnableShare() && LyShare.isSupportShare());
        }
        /// <summary> 点击分享按钮后的响应 </summary>
        private void OnShareBtnClicked()
        {
            // Same share flow as the classic fail panel: one toast per result, and for an
            // unrecognized result the toast shows the response's reason text.
            LyAnalytics.eventNum("share_start");
            LyShare.quickShare(
                (ShareResponse shareResponse) => {
                    switch (shareResponse.shareResult)
                    {
                        case ShareResult.Success:
                            LyGames.showToast("����ɹ�");
                            LyAnalytics.eventNum("share_suces");
                            break;
                        case ShareResult.Fail:
                            LyGames.showToast("����ʧ��");
                            break;
                        case ShareResult.Cancel:
                            LyGames.showToast("����ȡ��");
                            break;
                        default:
                            LyGames.showToast(shareResponse.reason);
                            break;
                    }
                }
            );
        }
        private void InitRankData() {
            // 初始化显示的数据
            if (items.Length > 0) {
                // Destroys the icon in every slot from the previous showing before the list is
                // rebuilt.
                for (int i = 0; i < items.Length; i++) {
                    Destroy(items[i]);
                }
            }
           
            System.Collections.Generic.List<GameRankUserInfo> ranks = glbMgr.dataMgr.WeekRankInfo;
            // A null rank list is logged and an empty one returns silently; in both cases no icons
            // are built.
            if (ranks == null)
            {
                Debug.Log("WeekRank is null!");
                return;
            }

            GameRankUserInfo info;
            int len = ranks.Count;
            if (len <= 0) return;
            // The icon count is capped at three, so 7 entries give 3 icons and 2 entries give 2.
            if (len > 3) len = 3;
            for (int i = 0; i < len; i++) {       // 暂时只显示三个
                info = ranks[i];
                // Each icon is created under iconList, and its scale is reset to one after
                // parenting.
                GameObject go = Instantiate(iconItem, iconList.transform);
                go.transform.localScale = Vector3.one;      // 更改头像的大小
               
                EndIconUI endIconUI = go.GetComponent<EndIconUI>();
                // The icon's EndIconUI fills its own display from the rank entry.
                endIconUI.InitData(info);

                // Recorded so the next enable can destroy it.
                items[i] = go;
               
            }
        }

        private void SetUserScore() {
            // The score is sent as the text of scoreTxt. On code 0 the user's name and sex are
            // cached in PlayerPrefs when a user record is loaded, but an empty name is not written,
            // so an earlier saved name is kept. Codes -1 and 1 are only logged, and other codes are
            // ignored.
            LyGameRank.submitRankScore(Tools.Tools.mode_id, scoreTxt.text, (int retcode) =>
            {

                if (retcode == 0)
                {
                    GameUserInfo user = glbMgr.dataMgr.UserInfo;
                    if (user == null) return;
                    if (!string.IsNullOrEmpty(user.user_name))
                    {
                        PlayerPrefs.SetString("SET_NAME", user.user_name);
                    }

                    PlayerPrefs.SetInt("SET_SEX", user.sex);
                }
                else if (retcode == -1)
                {
                    Debug.Log("NETWORK ERROR!!!");
                }
                else if (retcode == 1)
                {
                    Debug.Log("SUBMIT RANK SCORE ERROR!!!");
                }
            });
        }
    }
}
