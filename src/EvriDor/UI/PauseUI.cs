/*
 * Pause panel. Resume hides the panel and asks GameController to resume the game, and Exit hands
 * control to GameController.OnGameExit.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;

namespace EvriDor.UI
{
    /// <summary> 暂停界面UI脚本 </summary>
    public class PauseUI : MonoBehaviour
    {
        public Button resumeBtn;                // 继续游戏按钮
        public Button exitBtn;                  // 退出游戏按钮

        private void Start()
        {
            resumeBtn.onClick.AddListener(OnResumeBtnClicked);
            exitBtn.onClick.AddListener(() => GameController.Instance.OnGameExit());
        }

        /// <summary> 点击继续按钮后的响应 </summary>
        private void OnResumeBtnClicked()
        {
            gameObject.SetActive(false);
            GameController.Instance.OnResumeGame();
        }
    }
}
