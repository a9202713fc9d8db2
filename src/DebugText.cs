/*
 * Debug panel that shows the player's invincibility flag every frame and has methods to fake rank
 * score, diamonds and sign-in data through lygame LyGameRank calls. Start registers a listener for
 * the debug exit-level message and caches the GlobalManager singleton. AddDiamond and the sign-in
 * setters read that cached manager, so they work only after Start has run. After changing goods
 * values, these methods ask the main UI to re-check or redraw what it shows.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Tools;

public class DebugText : MonoBehaviour, IMsgReceiver
{
    public Button miscButton;
    public Text debugText;
    [Header("签到调试参数")]
    public int fakeLastSignDate;
    public int fakeContinuousSignTimes;

    public int fakeHighScore = 100;

    private GlobalManager globalManager;

    // Use this for initialization
    void Start()
    {
        // Each argument overwrites the text in turn, so only the last one shows, and Update
        // replaces it again on the next frame.
        MsgDispatcher.RegisterLogicMsg(this, "EVENTNAME_DEBUG_EXIT_LEVEL", (object[] args) =>
        {
            foreach (object param in args)
            {
                debugText.text = "EXIT GAME:" + param;
            }
        });

        globalManager = WSingleton<GlobalManager>.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        debugText.text = "IsInvincible =" + WSingleton<GlobalManager>.Instance.IsPlayerInvincible;
    }

    public void SubmitFakeInfiniteHighScore()
    {
        Debug.Log("UserInfo_user_id: " + WSingleton<DataManager>.Instance.UserInfo.user_name);

        lygame.LyGameRank.submitRankScore(Tools.mode_id, fakeHighScore.ToString(), (int retcode) =>
        {
            // Only a return code of 0 is logged, and other codes produce no message.
            if (retcode == 0)
            {
                Debug.Log("Submit fake RankScore success: " + fakeHighScore);
            }
        });
    }

    public void AddDiamond(int diamondNum)
    {
        // Adds diamondNum to goods id 1001 for the current mode. Afterwards only the UI panels
        // that are active in the hierarchy are told to refresh.
        lygame.LyGameRank.addSelfGoods(Tools.mode_id, 1001, diamondNum, 0);

        if (globalManager.mainUiScript.gameObject.activeInHierarchy)
        {
            globalManager.mainUiScript.UpdateDiamondNum();
        }

        if (globalManager.mainUiScript.levelUI.gameObject.activeInHierarchy)
        {
            globalManager.mainUiScript.levelUI.UpdateDiamondNum();
        }
    }

    public void SetFakeLastSignDate()
    {
        // Goods id -1 receives the fake last sign date and -2 the fake consecutive count.
        // CheckAutoPopOut then lets the sign-in panel react to the new values.
        lygame.LyGameRank.setSelfGoods(Tools.mode_id, -1, fakeLastSignDate);

        globalManager.mainUiScript.signInUI.CheckAutoPopOut();

        Debug.Log("Attempt to submit fake lastSignData: " + fakeLastSignDate);
    }

    public void SetFakeContinuousSignTimes()
    {
        lygame.LyGameRank.setSelfGoods(Tools.mode_id, -2, fakeContinuousSignTimes);

        globalManager.mainUiScript.signInUI.CheckAutoPopOut();

        Debug.Log("Attempt to submit fake continuousSignTimes: " + fakeContinuousSignTimes);
    }

}
