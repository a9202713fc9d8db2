/*
 * Fills one end-screen entry from a ranked-user record by copying its name, score and rank into
 * text fields and choosing an avatar sprite from its head id.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;

namespace EvriDor.UI
{
	/// <summary>
	/// 游戏结束界面的用户头像数据存储类，readonly
	/// </summary>
	public class EndIconUI : MonoBehaviour
	{
		public Image icon;
		public Text username;
		public Text score;
		public Text rank;

		public void InitData(lygame.GameRankUserInfo userInfo)
		{
			username.text = userInfo.user_name;
			score.text = userInfo.score;
			// Concatenating with an empty string turns rank_id into its text form.
			rank.text = userInfo.rank_id + string.Empty;

			// Only "1" selects the female sprite; "0" and any other value fall back to the male
			// sprite.
			switch (userInfo.head_id)
			{
				case "0":
					icon.sprite = GlobalManager.Instance.resMgr.CreateSpriteObj("set_male");
					break;
				case "1":
					icon.sprite = GlobalManager.Instance.resMgr.CreateSpriteObj("set_female");
					break;
				default:
					icon.sprite = GlobalManager.Instance.resMgr.CreateSpriteObj("set_male");
					break;
			}
		}
	}
}
