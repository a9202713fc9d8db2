/*
 * Fills one row of a Unity UI ranking list: callers pass sprites and strings into the row's Image
 * and Text parts. The avatar, name and score setters also make their parts visible. The crown and
 * rank number need their own enable calls. DisableAllInfo hides all five of those parts so a row
 * can be blanked and refilled, but it leaves the box image as it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvriDor.Modules
{
    public class RankListItem : MonoBehaviour
    {
        public Image boxImage;
        public Image crownRank;
        public Text numRank;
        public Image avatar;
        public Image avatarFrame;
        public Text userName;
        public Text userScore;

        public void SetBoxImage(Sprite image)
        {
            boxImage.sprite = image;
            boxImage.color = Color.white;
            // A null sprite makes the box fully transparent instead of showing a plain white
            // rectangle.
            if (image == null)
            {
                boxImage.color = Color.clear;
            }
        }

        public void SetCrownRank(Sprite crownSprite)
        {
            crownRank.sprite = crownSprite;
        }

        /// <summary>
        /// SetCrownRank does not show the crown, so call this to make it appear.
        /// </summary>
        public void EnableCrownRank(bool enable)
        {
            crownRank.gameObject.SetActive(enable);
        }

        public void SetNumRank(string rankNum)
        {
            numRank.text = rankNum;
        }

        public void EnableNumRank(bool enable)
        {
            numRank.gameObject.SetActive(enable);
        }

        public void SetUserAvatar(Sprite avatarSprite)
        {
            avatar.sprite = avatarSprite;
            // Only the frame's GameObject is activated here; the avatar Image's own active state
            // is left unchanged.
            avatarFrame.gameObject.SetActive(true);
        }

        public void SetUserName(string name)
        {
            userName.text = name;
            userName.gameObject.SetActive(true);
        }

        public void SetScore(string score)
        {
            userScore.text = score;
            userScore.gameObject.SetActive(true);
        }

        public void DisableAllInfo()
        {
            crownRank.gameObject.SetActive(false);
            numRank.gameObject.SetActive(false);
            avatarFrame.gameObject.SetActive(false);
            userName.gameObject.SetActive(false);
            userScore.gameObject.SetActive(false);
        }
    }
}
