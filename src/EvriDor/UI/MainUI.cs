/*
 * Main menu panel. Start loads the saved music and sound volumes into the sliders, then wires the
 * three mode buttons and both sliders, and then lets the sign-in panel decide whether to pop up. A
 * mode button stores the chosen mode on GameController, hides this menu and calls OnRestartGame.
 * Moving a slider saves its value under SET_MUSIC or SET_SOUND and broadcasts it through
 * MsgDispatcher to every handler registered for that message. UpdateDiamondNum reads goods 1001
 * from the rank server into the diamond text.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using EvriDor.Tools;
using lygame;

namespace EvriDor.UI
{
    /// <summary> 主菜单界面UI脚本 </summary>
    public class MainUI : MonoBehaviour, IMsgSender
    {
        public LevelUI levelUI;                 // 游戏中的界面
        public SignInUI signInUI;               // 签到界面
        public Text diamondNum;                 // 钻石数文本框
        public Button levelBtn;                 // 闯关模式按钮
        public Button infiniteBtn;              // 无尽模式按钮
        public Button storyBtn;                 // 剧情模式按钮
        public Slider musicSlider;              // 音乐音量拖动条
        public Slider soundSlider;              // 音效音量拖动条

        /// <summary>
        /// The sliders take the saved volumes before their listeners are added, so showing them
        /// sends nothing.
        /// </summary>
        private void Start()
        {
            // A key that was never saved reads as 1, so both sliders start at 1 on a first run.
            musicSlider.value = PlayerPrefs.GetFloat("SET_MUSIC", 1f);
            soundSlider.value = PlayerPrefs.GetFloat("SET_SOUND", 1f);
            levelBtn.onClick.AddListener(() => OnModeBtnClicked(GameController.GameMode.Level));
            infiniteBtn.onClick.AddListener(() => OnModeBtnClicked(GameController.GameMode.Infinite));
            storyBtn.onClick.AddListener(() => OnModeBtnClicked(GameController.GameMode.Story));
            musicSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
            soundSlider.onValueChanged.AddListener(OnSoundVolumeChanged);
            signInUI.CheckAutoPopOut();
        }

        /// <summary> 点击模式按钮后的响应 </summary>
        private void OnModeBtnClicked(GameController.GameMode mode)
        {
            // The mode is stored before the restart call, so it is already set when OnRestartGame
            // runs.
            GameController.Instance.CurrentGameMode = mode;
            gameObject.SetActive(false);
            GameController.Instance.OnRestartGame();
        }

        /// <summary> 保存并发送音乐音量 </summary>
        private void OnMusicVolumeChanged(float volume)
        {
            PlayerPrefs.SetFloat("SET_MUSIC", volume);
            MsgDispatcher.SendLogicMsg(this, "EVENTNAME_SET_BGM", volume);
        }

        /// <summary> 保存并发送音效音量 </summary>
        private void OnSoundVolumeChanged(float volume)
        {
            PlayerPrefs.SetFloat("SET_SOUND", volume);
            MsgDispatcher.SendLogicMsg(this, "EVENTNAME_SET_SOUND", volume);
        }

        /// <summary> 更新钻石数量 </summary>
        public void UpdateDiamondNum()
        {
            // Goods 1001 is the diamond count that SignInUI pays its rewards into. The
            // empty-string concatenation turns the int into text.
            diamondNum.text = string.Empty + LyGameRank.getSelfGoods(Tools.Tools.mode_id, 1001, 0);
        }
    }
}
