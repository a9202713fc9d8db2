// Stand-in for the lygame platform SDK: ads, analytics, share, toast, exit dialog, signature check
// and the rank server. Nothing is rebuilt: each call prints a line, and the rank server keeps its
// records in memory. The members in PascalCase are the host's, not the SDK's.
using System;
using System.Collections.Generic;
using System.Linq;

namespace lygame
{
    public static class SdkLoader
    {
        public static void init()
        {
            LyGames.Print("SdkLoader.init");
        }
    }

    public static class LyGames
    {
        private static Action awakenListener;

        /// <summary>Host: what isComment answers.</summary>
        public static bool IsCommentAnswer;

        /// <summary>Host: whether the player confirms the exit dialog.</summary>
        public static bool ConfirmExitAnswer;

        internal static void Print(string line)
        {
            Console.WriteLine("[lygame] " + line);
        }

        /// <summary>The signature check always fails here; nothing sets it.</summary>
        public static bool checkSignature()
        {
            Print("LyGames.checkSignature: false");
            return false;
        }

        public static void showToast(string text)
        {
            Print("LyGames.showToast " + text);
        }

        public static bool isComment()
        {
            Print("LyGames.isComment: " + IsCommentAnswer);
            return IsCommentAnswer;
        }

        public static void openExitGame(Action<bool> onResult)
        {
            Print("LyGames.openExitGame: " + ConfirmExitAnswer);
            onResult(ConfirmExitAnswer);
        }

        public static void setOnAwakenListener(Action listener)
        {
            Print("LyGames.setOnAwakenListener");
            awakenListener = listener;
        }

        /// <summary>Host: the app returns to the front.</summary>
        public static void Awaken()
        {
            Print("awaken");
            awakenListener?.Invoke();
        }

        /// <summary>Host: forgets every answer, listener and rank record.</summary>
        public static void ResetAll()
        {
            awakenListener = null;
            IsCommentAnswer = ConfirmExitAnswer = false;
            LyShare.Enabled = LyShare.Supported = false;
            LyShare.Result = new ShareResponse();
            LyGameRank.ResetAll();
        }
    }

    public static class LyAds
    {
        /// <summary>Prints the call and reports the ad shown.</summary>
        public static void openAd(string adName, Action<bool> onResult, Action onClosed)
        {
            LyGames.Print("LyAds.openAd " + adName);
            onResult?.Invoke(true);
        }

        public static void closeAd(string adName)
        {
            LyGames.Print("LyAds.closeAd " + adName);
        }
    }

    public static class LyAnalytics
    {
        public static void eventNum(string eventName)
        {
            LyGames.Print("LyAnalytics.eventNum " + eventName);
        }

        public static void eventValue(string eventName, Dictionary<string, string> param, int value)
        {
            LyGames.Print("LyAnalytics.eventValue " + eventName + " " + string.Join(",", param.Select(p => p.Key + "=" + p.Value)) + " " + value);
        }

        public static void startLevel(string level)
        {
            LyGames.Print("LyAnalytics.startLevel " + level);
        }

        public static void finishLevel(string level, string score)
        {
            LyGames.Print("LyAnalytics.finishLevel " + level + " " + score);
        }

        public static void failLevel(string level, string score)
        {
            LyGames.Print("LyAnalytics.failLevel " + level + " " + score);
        }
    }

    public enum ShareResult
    {
        Success,
        Fail,
        Cancel
    }

    public class ShareResponse
    {
        public ShareResult shareResult;
        public string reason;
    }

    public static class LyShare
    {
        /// <summary>Host: what isEnableShare, isSupportShare and quickShare answer.</summary>
        public static bool Enabled, Supported;
        public static ShareResponse Result = new ShareResponse();

        public static bool isEnableShare()
        {
            return Enabled;
        }

        public static bool isSupportShare()
        {
            return Supported;
        }

        public static void quickShare(Action<ShareResponse> onResult)
        {
            LyGames.Print("LyShare.quickShare");
            onResult(Result);
        }
    }

    public class GameUserInfo
    {
        public string user_name;
        public int sex;
        public string head_id;
        public string score;
    }

    public class GameRankUserInfo
    {
        public string user_name;
        public string score;
        public int rank_id;
        public string head_id;
    }

    /// <summary>
    /// The rank server: the player's record, goods by id, and the week list ranked by score.
    /// </summary>
    public static class LyGameRank
    {
        private static GameUserInfo user;
        private static readonly Dictionary<int, int> goods = new Dictionary<int, int>();
        private static readonly List<GameRankUserInfo> week = new List<GameRankUserInfo>();

        /// <summary>Host: the code updateRankInfo answers (0 is success).</summary>
        public static int UpdateRankInfoCode;

        internal static void ResetAll()
        {
            user = null;
            goods.Clear();
            week.Clear();
            UpdateRankInfoCode = 0;
        }

        /// <summary>Host: another player's entry in the week list.</summary>
        public static void AddRankUser(GameRankUserInfo info)
        {
            week.Add(info);
            Rank();
        }

        private static void Rank()
        {
            List<GameRankUserInfo> sorted = week.OrderByDescending(w => int.Parse(w.score)).ToList();
            week.Clear();
            week.AddRange(sorted);
            for (int i = 0; i < week.Count; i++) week[i].rank_id = i + 1;
        }

        public static void setDefaultUserInfo(string modeId, GameUserInfo info)
        {
            LyGames.Print("LyGameRank.setDefaultUserInfo " + info.user_name);
            if (user == null) user = info;
        }

        public static void setDefaultGoodsNum(string modeId, int goodsId, int num)
        {
            if (!goods.ContainsKey(goodsId)) goods[goodsId] = num;
        }

        public static void updateRankInfo(string modeId, string rankType, Action<int> onResult)
        {
            LyGames.Print("LyGameRank.updateRankInfo " + rankType + ": " + UpdateRankInfoCode);
            onResult(UpdateRankInfoCode);
        }

        public static GameUserInfo getSelfUserInfo(string modeId)
        {
            return user;
        }

        public static List<GameRankUserInfo> getRankList(string modeId, string rankType)
        {
            return week;
        }

        public static int getSelfGoods(string modeId, int goodsId, int defaultNum)
        {
            return goods.TryGetValue(goodsId, out int num) ? num : defaultNum;
        }

        public static void setSelfGoods(string modeId, int goodsId, int num)
        {
            goods[goodsId] = num;
        }

        public static void addSelfGoods(string modeId, int goodsId, int num, int reason)
        {
            goods[goodsId] = getSelfGoods(modeId, goodsId, 0) + num;
        }

        /// <summary>Refuses a balance shorter than num.</summary>
        public static bool useSelfGoods(string modeId, int goodsId, int num, int reason)
        {
            int have = getSelfGoods(modeId, goodsId, 0);
            if (have < num) return false;
            goods[goodsId] = have - num;
            return true;
        }

        /// <summary>Keeps the player's best score in the record and in the week list; answers 0.</summary>
        public static void submitRankScore(string modeId, string score, Action<int> onResult)
        {
            LyGames.Print("LyGameRank.submitRankScore " + score);
            if (string.IsNullOrEmpty(user.score) || int.Parse(score) > int.Parse(user.score)) user.score = score;
            GameRankUserInfo mine = week.Find(w => w.user_name == user.user_name);
            if (mine == null) week.Add(mine = new GameRankUserInfo { user_name = user.user_name, head_id = user.head_id });
            mine.score = user.score;
            Rank();
            onResult(0);
        }
    }
}
