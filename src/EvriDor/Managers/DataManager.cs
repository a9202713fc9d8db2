using System.Collections.Generic;
using UnityEngine;
using lygame;
using Newtonsoft.Json;

namespace EvriDor.Managers
{
    /// <summary>
    /// Holds the level data read from Resources/Data, the player's records at the rank server, the
    /// current skin and ball assets, and the counters of the round being played.
    /// </summary>
    public class DataManager : WSingleton<DataManager>
    {
        /// <summary>Cleared to skip the ad of the next awaken event.</summary>
        public static bool allowAwakenAds = true;

        public List<Level> Levels { get; private set; }
        public List<Obstacle> Obstacles { get; private set; }
        public List<Prop> Props { get; private set; }

        private int currentLevelID;

        /// <summary>
        /// Starts at the saved HighestLevel, else 1. A value above HighestLevel is saved as the new
        /// HighestLevel.
        /// </summary>
        public int CurrentLevelID
        {
            get { return currentLevelID; }
            set
            {
                currentLevelID = value;
                if (value > PlayerPrefs.GetInt("HighestLevel"))
                {
                    PlayerPrefs.SetInt("HighestLevel", value);
                }
            }
        }

        public int CurrentSkinIndex { get; set; }
        public string CurrentPlayerBall { get; set; }
        public Material CurrentBallMat { get; set; }
        public Material CurrentBallEffMat { get; set; }
        public ParticleSystem CurrentBallSplash { get; set; }
        public ParticleSystem CurrentBallBloodBlock { get; set; }
        public Material PlayerBallMat { get; set; }
        public Material CurrentDebrisMat { get; set; }

        public int CurrentBlockCount { get; set; }
        public int CurrentIniBlockCount { get; set; }
        public int CurrentComboBlockCount { get; set; }
        public int CurrentIniComboCount { get; set; }

        public int CurrentFloorAmount { get; set; }
        public string CurrentBgFiles { get; set; }
        public int CurrentFloorOfGirl { get; set; }

        /// <summary> The player's own record at the rank server; score is the infinite best as text. </summary>
        public GameUserInfo UserInfo
        {
            get { return LyGameRank.getSelfUserInfo(Tools.Tools.mode_id); }
        }

        public List<GameRankUserInfo> WeekRankInfo
        {
            get { return LyGameRank.getRankList(Tools.Tools.mode_id, "week"); }
        }

        private DataManager()
        {
        }

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            Levels = Load<Level>("Level");
            Obstacles = Load<Obstacle>("Obstacle");
            Props = Load<Prop>("Prop");
            CurrentLevelID = PlayerPrefs.HasKey("HighestLevel") ? PlayerPrefs.GetInt("HighestLevel") : 1;
            CurrentIniComboCount = 1;
        }

        private static List<T> Load<T>(string fileName)
        {
            return JsonConvert.DeserializeObject<List<T>>(Resources.Load<TextAsset>("Data/" + fileName).text);
        }

        public bool HasInfiniteHighScore()
        {
            return UserInfo != null && !string.IsNullOrEmpty(UserInfo.score) && int.Parse(UserInfo.score) > 0;
        }

        public void SetComboBlockCount(int comboBlockCount)
        {
            CurrentComboBlockCount = comboBlockCount;
        }

        public void ResetPlayerScore()
        {
            CurrentBlockCount = 0;
            CurrentIniBlockCount = 0;
            CurrentComboBlockCount = 0;
            CurrentIniComboCount = 1;
        }

        /// <summary>
        /// The level of Level mode with this ID; an ID past the last level plays the last level.
        /// </summary>
        public Level GetLevel(int levelID)
        {
            List<Level> levels = Levels.FindAll(l => l.GameMode == (int)GameController.GameMode.Level);
            return levels.Find(l => l.LevelID == levelID) ?? levels[levels.Count - 1];
        }

        public Level GetStoryLevel()
        {
            return Levels.Find(l => l.GameMode == (int)GameController.GameMode.Story);
        }
    }
}
