using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using EvriDor.Modules;
using lygame;

namespace EvriDor.UI
{
    /// <summary> 排行榜界面UI脚本: a row for each entry of the week list, rebuilt on each show. </summary>
    public class RankUI : MonoBehaviour
    {
        public Transform rankList;              // 排行列表
        public RankListItem rankListItem;       // 排行列表项
        public Button closeBtn;                 // 关闭按钮

        private void Start()
        {
            closeBtn.onClick.AddListener(() => gameObject.SetActive(false));
        }

        /// <summary>
        /// The first three ranks show a crown and the rest their number. The avatar follows
        /// head_id as on the fail panel: "1" is female, anything else male.
        /// </summary>
        private void OnEnable()
        {
            foreach (Transform row in rankList)
            {
                Destroy(row.gameObject);
            }

            ResourcesManager resMgr = GlobalManager.Instance.resMgr;
            List<GameRankUserInfo> ranks = GlobalManager.Instance.dataMgr.WeekRankInfo;
            foreach (GameRankUserInfo info in ranks)
            {
                RankListItem item = Instantiate(rankListItem, rankList);
                item.DisableAllInfo();
                if (info.rank_id <= 3)
                {
                    item.SetCrownRank(resMgr.CreateSpriteObj("rank_crown_" + info.rank_id));
                    item.EnableCrownRank(true);
                }
                else
                {
                    item.SetNumRank(info.rank_id + string.Empty);
                    item.EnableNumRank(true);
                }
                item.SetUserAvatar(resMgr.CreateSpriteObj(info.head_id == "1" ? "set_female" : "set_male"));
                item.SetUserName(info.user_name);
                item.SetScore(info.score);
            }
        }
    }
}
