using UnityEngine;
using UnityEngine.UI;

namespace EvriDor
{
    /// <summary> 胜利界面UI脚本 </summary>
    public class WinUI : MonoBehaviour
    {
        public GameObject commentTip;           // 评论提示
        public Button commentTipCloseBtn;       // 评论提示的关闭按钮

        /// <summary> False while the comment tip shows, true once it is closed. </summary>
        public bool IsCommentTipClosed { get; private set; }

        private void Start()
        {
            commentTipCloseBtn.onClick.AddListener(() => EnableCommentTip(false));
        }

        /// <summary> 是否显示评论提示 </summary>
        public void EnableCommentTip(bool isEnable)
        {
            commentTip.SetActive(isEnable);
            IsCommentTipClosed = !isEnable;
        }
    }
}
