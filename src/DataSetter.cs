/*
 * Holds tuning values and debug switches as a scene component reached through WSingleton, covering
 * level choice, invincibility, rotation sensitivity, diamond rewards, and endless and story mode
 * numbers. At start it applies any ticked PlayerPrefs debug options. These can delete skin unlock
 * flags, the highest level or the high score, and can write a fixed high score. Setting runs after
 * deleting, so ticking both the delete and the set option for the high score leaves highestScore
 * stored.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor;

public class DataSetter : WSingleton<DataSetter>
{
    public Toggle godBall;
    public string levelID = "1";

    public InputField inputLevel;

    [Header("钻石数据")]
    [Tooltip("一周签到每天的钻石奖励数")]
    public int[] diamond_SignInRewards;
    [Tooltip("复活三次的各次所需钻石数")]
    public int[] diamond_RevivePrizes;

    private bool isGod;
    [Header("PlayerPrefs调试参数")]
    public bool deleteSkinUnlockData;
    public bool deleteHighestLevel;
    public bool deleteHighestScore;
    public bool setHighestScore;
    public int highestScore;
    public float rotateSensitivity = 2;

    [Header("玩家球参数")]
    public float playerBounceVelocityY = 118;
    public int invincibleComboCondition = 3;

    [Header("无尽模式参数")]
    [Tooltip("基础关卡ID随机范围的最小值")]
    public int baseLevelIdRangeMin = 5;
    [Tooltip("基础关卡ID随机范围的最大值")]
    public int baseLevelIdRangeMax = 10;

    [Tooltip("每两个模块的关卡ID间隔数的随机范围的最小值")]
    public int intervalNumRangeMin = 4;
    [Tooltip("每两个模块的关卡ID间隔数的随机范围的最大值")]
    public int intervalNumRangeMax = 6;

    [Tooltip("单个模块的层数随机范围最小值")]
    public int sessionFloorAmountRangeMin = 10;
    [Tooltip("单个模块的层数随机范围最大值")]
    public int sessionFloorAmountRangeMax = 21;



    [Header("剧情模式参数")]
    [Tooltip("游戏时长，用于倒计时")]
    public float playTime = 180f;
    public float playerBounceVelocityAdjustRatio = 0.8f;
    public int invincibleComboCondition_StoryMode = 2;
    // Use this for initialization
    void Start()
    {
        if (deleteSkinUnlockData)
        {
            // The loop starts at index 1, so the first skin in SkinData.skinName keeps its unlock
            // keys. Two keys are cleared for every other skin.
            for (int i = 1; i < SkinData.skinName.Length; i++)
            {
                string skinName = SkinData.skinName[i];
                PlayerPrefs.DeleteKey("SkinUnlockShow_" + skinName);
                PlayerPrefs.DeleteKey("SkinUnlockHasShown_" + skinName);
            }
        }

        if (deleteHighestLevel)
        {
            PlayerPrefs.DeleteKey("HighestLevel");
        }

        if (deleteHighestScore)
        {
            PlayerPrefs.DeleteKey("PlayerIniHighScr");
        }

        // Writes under the same key that deleteHighestScore clears, so this value replaces
        // whatever was there.
        if (setHighestScore)
        {
            PlayerPrefs.SetInt("PlayerIniHighScr", highestScore);
        }
    }

    public string GetLevelID()
    {
        return levelID;
    }
    /// <summary>
    /// Reads the toggle on every call and caches it in isGod, so the result follows the live UI
    /// state. godBall has to be assigned in the inspector for this to work.
    /// </summary>
    public bool IsGod()
    {
        isGod = godBall.isOn;
        return isGod;
    }

    public float GetRotateSensitivity()
    {
        return rotateSensitivity;
    }
}
