/*
 * Plain data records for game content: a base GameData type with Level, Obstacle and Prop
 * subclasses that carry only auto-properties, plus static SkinData tables. Levels keep their
 * ground types, rotations, events and placements as raw strings. SkinData keeps parallel per-skin
 * arrays of names, Chinese names, unlock conditions and Chinese condition text. GetSkinConditions
 * pairs each skin name with its condition in one shared dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Tools;

/// <summary>
/// 构成整个的游戏的细节的数据。
/// </summary>
public class GameData
{
    public GameData()
    {
    }
}
/// <summary>
/// 每个关卡的数据。
/// </summary>

public class Level : GameData
{
    public Level()
    {
    }

    /// <summary>
    /// 该关卡的ID。
    /// </summary>
    public int LevelID
    {
        get;
        set;
    }

    /// <summary>
    /// 该游戏关卡的游戏玩法标记，对应游戏中模式的具体表现。
    /// </summary>
    public int GameMode
    {
        get;
        set;
    }

    public string BgFileName
    {
        get;
        set;
    }

    /// <summary>
    /// 该关卡的场景总层数。
    /// </summary>
    public int FloorAmount
    {
        get;
        set;
    }
    /// <summary>
    /// string List，多个字符串组合，对应机关，地板以及VFX类型。
    /// </summary>
    public string GroundType
    {
        get;
        set;
    }

    public string GroundRotation
    {
        get;
        set;
    }

    /// <summary>
    /// 地面碰撞后触发的事件的ID
    /// </summary>
    public string EventID
    {
        get;
        set;
    }

    /// <summary>
    /// 道具的放置情况。
    /// </summary>
    public string PropPlacement
    {
        get;
        set;
    }
    /// <summary>
    /// Obstacle的摆放位置，层数，以及列表位置。
    /// </summary>
    public string ObstaclePlacement
    {
        get;
        set;
    }

    /// <summary>
    /// VFX的摆放位置，层数，列表位置和类型。
    /// </summary>
    public string FogPlacement
    {
        get;
        set;
    }

}
/// <summary>
/// 每个机关的数据。
/// </summary>
public class Obstacle : GameData
{
    public Obstacle()
    {
    }

    /// <summary>
    /// 机关的ID。
    /// </summary>
    public int ObstacleID
    {
        get;
        set;
    }
    /// <summary>
    /// 机关的标记，对应游戏中道具具体表现。
    /// </summary>
    public int ObstacleType
    {
        get;
        set;
    }
    /// <summary>
    /// 机关的名称，用作显示。
    /// </summary>
    public string Name
    {
        get;
        set;
    }
    /// <summary>
    /// 机关的文件命名，用于具体的程序生成。
    /// </summary>
    public string FileName
    {
        get;
        set;
    }

    public int EffectType
    {
        get;
        set;
    }

    public bool IsMobile
    {
        get;
        set;
    }

    public string SfxFileName
    {
        get;
        set;
    }
}
/// <summary>
/// 每个道具的数据。
/// </summary>
public class Prop : GameData
{
    public Prop()
    {
    }
    /// <summary>
    /// 表示该道具的ID。
    /// </summary>
    public int PropID
    {
        get;
        set;
    }
    /// <summary>
    /// 标记，对应游戏中道具的具体表现。
    /// </summary>
    public int PropType
    {
        get;
        set;
    }
    /// <summary>
    /// 道具的名称，用作UI系统的显示。
    /// </summary>
    public string Name
    {
        get;
        set;
    }
    /// <summary>
    /// 道具的文件命名，用于生成道具的实例化对象。
    /// </summary>
    public string FileName
    {
        get;
        set;
    }

    public int EffectType
    {
        get;
        set;
    }

    public string SfxFileName
    {
        get;
        set;
    }
}

public static class SkinData
{
    public enum ItemShowType
    {
        HasGet,
        NoGet,
        NoSale
    }

    /// <summary>
    /// This is a fixed number stored apart from the arrays below, which hold 15 entries each.
    /// </summary>
    public static int itemNum = 30;
    /// <summary>
    /// The four arrays are parallel, so one index means the same skin in each of them. Entries have
    /// to be added or removed in all of them together. GetSkinConditions walks skinName's length,
    /// so it fails if conditions is shorter.
    /// </summary>
    public static string[] skinName = new string[] { "Normal", "Tennis", "Basketball", "Football", "Watermelon", "Sailor", "EightBall", "Hb", "FIFA", "Captain", "Pokemon", "Minions", "Pumpkin", "Ninja", "Pikachu" };
    public static string[] skinNameChn = new string[] { "普通", "网球", "篮球", "足球", "西瓜", "水手", "黑八", "班马星", "世界杯", "队长", "精灵球", "小黄球", "南瓜", "忍者", "比卡超" };
    /// <summary>
    /// Each condition is a kind and a threshold joined by a comma and a space, and the empty first
    /// entry means that skin has no requirement. Level thresholds are one above the level named in
    /// conditionsChn; for example, Level, 11 pairs with the text for passing level 10.
    /// </summary>
    private static string[] conditions = new string[] { "", "Level, 11", "IniScore, 1000", "Level, 31", "Level, 51", "IniScore, 500", "IniScore, 1500", "IniScore, 3000", "IniScore, 5000", "IniScore, 10000", "IniScore, 20000", "Level, 21", "Level, 61", "Level, 81", "IniScore, 50000" };
    public static string[] conditionsChn = new string[] { "无", "通过第10关", "无尽模式达到1000分", "通过第30关", "通过第50关", "无尽模式达到500分", "无尽模式达到1500分", "无尽模式达到3000分", "无尽模式达到5000分", "无尽模式达到10000分", "无尽模式达到20000分", "通过第20关", "通过第60关", "通过第80关", "无尽模式达到50000分" };

    /// <summary>
    /// Shared static map that stays empty until GetSkinConditions fills it.
    /// </summary>
    public static Dictionary<string, string> skinCondition = new Dictionary<string, string>();

    public static Dictionary<string, string> GetSkinConditions()
    {
        // Uses the indexer instead of Add, so repeated calls overwrite entries rather than throw
        // on duplicate keys. Every caller receives the same dictionary instance.
        for (int i = 0; i < skinName.Length; i++)
        {
            skinCondition[skinName[i]] = conditions[i];
        }
        return skinCondition;
    }
}
