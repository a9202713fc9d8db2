using System;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using lygame;

namespace EvriDor.UI
{
    /// <summary>
    /// 每日签到界面UI脚本. The rank server keeps the last sign date (goods -1, as yyyyMMdd) and
    /// the run of days signed (goods -2).
    /// </summary>
    public class SignInUI : MonoBehaviour
    {
        public Button signInBtn;                // 签到按钮

        private void Start()
        {
            signInBtn.onClick.AddListener(OnSignInBtnClicked);
        }

        /// <summary>
        /// Shows the panel when the player has not signed today. A last sign date before yesterday
        /// restarts the run of days.
        /// </summary>
        public void CheckAutoPopOut()
        {
            int lastSignDate = LyGameRank.getSelfGoods(Tools.Tools.mode_id, -1, 0);
            if (lastSignDate < DateToInt(DateTime.Today.AddDays(-1)))
            {
                LyGameRank.setSelfGoods(Tools.Tools.mode_id, -2, 0);
            }
            gameObject.SetActive(lastSignDate != DateToInt(DateTime.Today));
        }

        /// <summary> 点击签到按钮后的响应: pays the reward of the day of the run. </summary>
        private void OnSignInBtnClicked()
        {
            int continuousSignTimes = LyGameRank.getSelfGoods(Tools.Tools.mode_id, -2, 0);
            int[] rewards = DataSetter.Instance.diamond_SignInRewards;
            LyGameRank.addSelfGoods(Tools.Tools.mode_id, 1001, rewards[continuousSignTimes % rewards.Length], 0);
            LyGameRank.setSelfGoods(Tools.Tools.mode_id, -1, DateToInt(DateTime.Today));
            LyGameRank.setSelfGoods(Tools.Tools.mode_id, -2, continuousSignTimes + 1);
            gameObject.SetActive(false);
            GlobalManager.Instance.SetMainUIDiamondNum();
        }

        private static int DateToInt(DateTime date)
        {
            return int.Parse(date.ToString("yyyyMMdd"));
        }
    }
}
