/*
 * Exercises gameplay rules end to end through the shared game-test helpers: each test boots or
 * starts a mode, drives the game with clicks, simulated collisions, triggers and frame advances,
 * then checks scores, PlayerPrefs, LyGameRank goods, UI state and the log. Setup state such as
 * PlayerPrefs keys and the goods balance is seeded before the action under test, so the order of
 * setup calls decides the case. Bounce and HitThorn name the two colliders most tests reach for:
 * the first floor's ground and an object in the third floor's second ground slot.
 */
using System;
using System.Linq;
using EvriDor.Managers;
using EvriDor.UI;
using lygame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EvriDor.Tests
{
    public class RuleTests : GameTest
    {
        /// <summary>
        /// Lands the ball on the first floor's ground with zero velocity; the scoring tests show
        /// that a pass after this counts at combo 1 again.
        /// </summary>
        private static void Bounce()
        {
            Host.Collide(BallCollider, GroundOf(Floors()[0]), Vector3.zero);
        }

        [Fact]
        public void LevelScoreMultipliesTheLevelByTheCombo()
        {
            Boot();
            G.dataMgr.CurrentLevelID = 4;
            Click("MainUI/LevelBtn");
            PassFloor();
            PassFloor();
            // At level 4 the combo grows with each floor passed without landing: 4×1 plus 4×2
            // gives 12.
            Assert.Equal(4 + 8, G.PlayerScore);
            Bounce();
            PassFloor();
            // The bounce resets the combo, so the third floor adds only 4×1, making 16, and the
            // highest score follows it.
            Assert.Equal(16, G.PlayerScore);
            Assert.Equal(16, G.PlayerHighestScore);
        }

        [Fact]
        public void InfiniteBaseRisesOnTheSixteenthBlockAndEvery15After()
        {
            Play(GameController.GameMode.Infinite);
            for (int i = 0; i < 16; i++)
            {
                PassFloor();
                Bounce();
            }
            // Sixteen floors, each followed by a bounce, score 1 apiece; only after the sixteenth
            // does the base become 2.
            Assert.Equal(16, G.PlayerIniScore);
            Assert.Equal(2, G.dataMgr.CurrentIniComboCount);
            PassFloor();
            PassFloor();
            // Two floors without a bounce score base×combo: 2×1 then 2×2, adding 6 to 16.
            Assert.Equal(16 + 2 + 2 * 2, G.PlayerIniScore);
            // The newest child under the score popup parent carries the last award's text.
            Assert.Equal("+4", G.resMgr.scorePointGO.transform.Cast<Transform>().Last().GetComponent<Text>().text);
            for (int i = 0; i < 13; i++)
            {
                Bounce();
                PassFloor();
            }
            // By now 31 floors have passed, 15 beyond the sixteenth, so the base has risen to 3.
            Assert.Equal(3, G.dataMgr.CurrentIniComboCount);
            Ball.GameOver();
            // Game over resets the base to 1 and stores the infinite score under the high-score
            // key.
            Assert.Equal(1, G.dataMgr.CurrentIniComboCount);
            Assert.Equal(G.PlayerIniScore, PlayerPrefs.GetInt("PlayerIniHighScr"));
        }

        /// <summary>
        /// Triggers the ball against the collider under the second slot of the third floor's first
        /// ground; the revive tests treat this hit as fatal.
        /// </summary>
        private static void HitThorn()
        {
            Transform floor = Floors()[2];
            Host.Trigger(BallCollider, G.terrMgr.GetGroundSlotList(floor.GetChild(0))[1].GetChild(0).GetChild(0).GetComponent<Collider>());
        }

        [Fact]
        public void RevivePricesRiseThenRunOut()
        {
            Boot();
            G.dataMgr.CurrentLevelID = 2;
            Click("MainUI/LevelBtn");
            // Goods id 1001 is the balance the Diamonds helper reads; 100 covers all three
            // revives.
            LyGameRank.setSelfGoods(Tools.Tools.mode_id, 1001, 100);
            foreach (int price in new[] { 10, 20, 30 })
            {
                HitThorn();
                Assert.Contains(price.ToString(), G.mainUiScript.levelUI.prizeOfferText.text);
                Click("LevelUI/RevivePanel/ConfirmBtn");
                // Invincibility is cleared after each revive so the next hit is not ignored.
                G.IsPlayerInvincible = false;
            }
            // Revives priced 10, 20 and 30 spend 60 of the 100, leaving 40.
            Assert.Equal(40, Diamonds);
            HitThorn();
            // A fourth hit gets no offer and goes straight to the fail screen.
            Assert.False(G.mainUiScript.levelUI.revivePanel.activeSelf);
            Assert.True(G.resMgr.failUIGO.activeSelf);
        }

        [Fact]
        public void ShortBalanceEndsTheGameAndStoryDiesAtOnce()
        {
            Boot();
            G.dataMgr.CurrentLevelID = 2;
            // A balance of 5 is below the first revive price of 10, so the hit skips the revive
            // panel.
            LyGameRank.setSelfGoods(Tools.Tools.mode_id, 1001, 5);
            Click("MainUI/LevelBtn");
            HitThorn();
            Assert.False(G.mainUiScript.levelUI.revivePanel.activeSelf);
            Assert.True(G.resMgr.failUIGO.activeSelf);

            LyGameRank.setSelfGoods(Tools.Tools.mode_id, 1001, 50);
            // In Story mode a balance of 50 still brings no revive offer, and the player's
            // rigidbody ends kinematic.
            G.gameCtrl.CurrentGameMode = GameController.GameMode.Story;
            G.gameCtrl.OnRestartGame();
            // The click and short frame advance start the restarted run before the hit.
            Host.Click();
            Frames(0.1f);
            Transform thorn = G.terrMgr.GetGroundSlotList(Floors()[2].GetChild(0))[1].GetChild(0);
            Host.Trigger(BallCollider, thorn.GetChild(0).GetComponent<Collider>());
            Assert.False(G.mainUiScript.levelUI.revivePanel.activeSelf);
            Assert.True(G.resMgr.failUIGO.activeSelf);
            Assert.True(G.playerGO.GetComponent<Rigidbody>().isKinematic);
        }

        [Fact]
        public void ReviveConfirmWithTooFewDiamondsStaysPaused()
        {
            Boot();
            G.dataMgr.CurrentLevelID = 2;
            Click("MainUI/LevelBtn");
            HitThorn();
            // The balance is lowered after the panel opens, so the confirm itself must check it.
            LyGameRank.setSelfGoods(Tools.Tools.mode_id, 1001, 3);
            Click("LevelUI/RevivePanel/ConfirmBtn");
            Assert.Contains("showToast 钻石不足", Log);
            Assert.Equal(GameController.GameState.Pause, G.gameCtrl.CurGameState);
            // Nothing is deducted and the state stays Pause.
            Assert.Equal(3, Diamonds);
        }

        [Fact]
        public void InfiniteScoreUnlocksSkinsAndAShownFlagResetsWhenItsConditionIsUnmet()
        {
            Boot();
            // HighestLevel 40 with an infinite rank score of 1000 meets the Basketball and Sailor
            // conditions but not EightBall or Football.
            PlayerPrefs.SetInt("HighestLevel", 40);
            LyGameRank.submitRankScore(Tools.Tools.mode_id, "1000", code => { });
            // Ninja's shown flag is set in advance; opening infinite mode clears it since its
            // condition is unmet, while Basketball's flag gets set.
            PlayerPrefs.SetInt("SkinUnlockHasShown_Ninja", 1);
            Click("MainUI/InfiniteBtn");
            Frames(0.2f);
            Assert.Equal(1, PlayerPrefs.GetInt("SkinUnlockShow_Basketball"));
            Assert.Equal(1, PlayerPrefs.GetInt("SkinUnlockShow_Sailor"));
            Assert.Equal(0, PlayerPrefs.GetInt("SkinUnlockShow_EightBall"));
            Assert.Equal(0, PlayerPrefs.GetInt("SkinUnlockShow_Football"));
            Assert.Equal(0, PlayerPrefs.GetInt("SkinUnlockHasShown_Ninja"));
            Assert.Equal(1, PlayerPrefs.GetInt("SkinUnlockHasShown_Basketball"));
        }

        [Fact]
        public void InfiniteModulesDrawTheirLevelAndFloorsAndAreCapped()
        {
            Boot();
            DataSetter setter = DataSetter.Instance;
            // Pins the drawn level to 12 and the session floor count to 9 or 10; the background
            // then comes from level 10, the highest GetLevel returns.
            setter.baseLevelIdRangeMin = setter.baseLevelIdRangeMax = 12;
            setter.sessionFloorAmountRangeMin = 9;
            setter.sessionFloorAmountRangeMax = 10;
            Click("MainUI/InfiniteBtn");
            Transform[] floors = Floors();
            Assert.Equal(9, floors.Length);
            Assert.Equal(G.dataMgr.GetLevel(10).BgFileName, G.dataMgr.CurrentBgFiles);
            Assert.Equal(5, floors[0].childCount);
            Assert.Equal("Floor_0", floors[7].name);
            Assert.Equal(5, floors[7].childCount);
            for (int i = 0; i < 3; i++)
            {
                PassFloor();
                Bounce();
            }
            // Three passes leave 6 of the 9 floors.
            Assert.Equal(6, Floors().Length);
            PassFloor();
            Host.Step();
            // A fourth pass leaves 5 and the step appends 9 more, giving 14, with the new batch's
            // first floor at index 5.
            Assert.Equal(14, Floors().Length);
            Assert.Equal("Floor_0", Floors()[5].name);
            Assert.Equal(5, Floors()[5].childCount);
        }

        [Theory]
        [InlineData(-1, 3, 20, 4)]
        [InlineData(-2, 3, 5, 1)]
        [InlineData(-3, 9, 5, 1)]
        public void SignInRunContinuesFromYesterdayAndRestartsAfterAMissedDay(int lastDay, int run, int reward, int newRun)
        {
            Boot();
            // Goods -1 holds the last sign-in day as a yyyyMMdd integer and -2 the run length;
            // yesterday with run 3 pays 20 and makes run 4, an older day pays 5 and restarts at 1.
            LyGameRank.setSelfGoods(Tools.Tools.mode_id, -1, int.Parse(DateTime.Today.AddDays(lastDay).ToString("yyyyMMdd")));
            LyGameRank.setSelfGoods(Tools.Tools.mode_id, -2, run);
            G.mainUiScript.signInUI.CheckAutoPopOut();
            Host.Step();
            Click("MainUI/SignInUI/SignInBtn");
            // The balance starts at 50, as the rank test also reads from the diamond label.
            Assert.Equal(50 + reward, Diamonds);
            Assert.Equal(newRun, LyGameRank.getSelfGoods(Tools.Tools.mode_id, -2, 0));
        }

        [Fact]
        public void DragEndSnapsBackToTheFirstPage()
        {
            StartPageScrollView view = JobTests.BuildStartPage();
            // From 0.3 the drag end snaps to page 0 and the scroll eases to under 0.01 within two
            // seconds.
            view.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.3f;
            view.OnEndDrag(new UnityEngine.EventSystems.PointerEventData());
            Assert.Equal(0, view.GetCurrPosIndex());
            Assert.NotNull(GameObject.Find("toRight"));
            Frames(2f);
            Assert.True(view.GetComponent<ScrollRect>().horizontalNormalizedPosition < 0.01f);
        }

        [Theory]
        [InlineData(75.6f, "1 : 15", false)]
        [InlineData(5.2f, "0 : 05", false)]
        [InlineData(4f, "0 : 04", true)]
        [InlineData(60f, "1 : 00", false)]
        public void CountdownTextAndWarningColour(float seconds, string text, bool red)
        {
            Play(GameController.GameMode.Story);
            LevelUI ui = G.mainUiScript.levelUI;
            // Time shows as minutes : two-digit whole seconds with the fraction dropped, so 75.6
            // gives 1 : 15; of these cases only 4 seconds turns red, not 5.2.
            ui.UpdateRemainTime(seconds);
            Assert.Equal(text, ui.remainTime.text);
            Assert.Equal(red ? Color.red : ui.timerTextColor, ui.remainTime.color);
        }

        [Fact]
        public void LevelDataFormats()
        {
            Boot();
            Level level = G.dataMgr.GetLevel(1);
            // Semicolons split floors and commas split grounds within a floor; the second floor is
            // turned 45 degrees and its second ground ends at 105.
            level.GroundType = "90;60,120";
            level.GroundRotation = "0;45";
            level.FloorAmount = 3;
            level.PropPlacement = "1,1,0,2";
            level.ObstaclePlacement = "0,0,1,1";
            level.EventID = "1,0,1";
            level.FogPlacement = "1,1;1,1";
            Click("MainUI/LevelBtn");
            Transform[] floors = Floors();
            // FloorAmount is 3 but the two ground groups give two floors.
            Assert.Equal(2, floors.Length);
            Assert.Equal(new[] { "ground_60", "ground_120" }, floors[1].Cast<Transform>().Select(t => t.name));
            Assert.Equal(Quaternion.Euler(0, 45, 0).y, floors[1].rotation.y, 3);
            Assert.Equal(Quaternion.Euler(0, 105, 0).y, floors[1].GetChild(1).rotation.y, 3);
            Assert.Equal("InvincibleCapsule(Clone)", G.terrMgr.GetGroundSlotList(floors[1].GetChild(1))[0].GetChild(0).name);
            Assert.Equal("Thorn(Clone)", G.terrMgr.GetGroundSlotList(floors[0].GetChild(0))[1].GetChild(0).name);
            Assert.Equal(2, G.resMgr.levelItemsGO.transform.Cast<Transform>().Count(t => t.tag == "VFX_Fog"));
            Assert.Equal(1, G.dataMgr.CurrentFloorOfGirl);
            Assert.Contains("Floor_1's ground_60 EventID: 1", Log);
            // The finish sits 12 units down per floor, two floors deep, at -24.
            Assert.Equal(-2 * 12f, G.resMgr.levelItemsGO.transform.Cast<Transform>().First(t => t.tag == "Finish").position.y);
            // Ids past the table return the very object for level 10.
            Assert.Same(G.dataMgr.GetLevel(10), G.dataMgr.GetLevel(99));
        }

        [Fact]
        public void HighestLevelOnlyRisesAndStartsTheGame()
        {
            Boot();
            G.dataMgr.CurrentLevelID = 5;
            G.dataMgr.CurrentLevelID = 3;
            // Setting a lower level keeps HighestLevel at 5.
            Assert.Equal(5, PlayerPrefs.GetInt("HighestLevel"));
            G.dataMgr.OnSingletonInit();
            // Reinitialising starts from the stored highest level.
            Assert.Equal(5, G.dataMgr.CurrentLevelID);
        }

        [Fact]
        public void RankUpdateFailureRetriesAfterSixtySeconds()
        {
            // Code 1 makes the first rank update fail; within 59 seconds only one call is logged,
            // a retry lands by 61, and after success no further call follows.
            LyGameRank.UpdateRankInfoCode = 1;
            Boot();
            Assert.Equal("50", UI<Text>("MainUI/DiamondNum").text);
            Frames(59f);
            Assert.Single(Log.Split('\n'), l => l.Contains("updateRankInfo"));
            LyGameRank.UpdateRankInfoCode = 0;
            Frames(2f);
            Assert.Equal(2, Log.Split('\n').Count(l => l.Contains("updateRankInfo")));
            Frames(61f);
            Assert.Equal(2, Log.Split('\n').Count(l => l.Contains("updateRankInfo")));
        }

        [Fact]
        public void VolumeMessagesTakeTheLastValue()
        {
            Play(GameController.GameMode.Level);
            // Each message carries two volumes and the last one is applied: BGM 0.6, sound 0.3 on
            // both the effects source and the player's audio source.
            Tools.MsgDispatcher.SendLogicMsg(G.mainUiScript, "EVENTNAME_SET_BGM", 0.1f, 0.6f);
            Tools.MsgDispatcher.SendLogicMsg(G.mainUiScript, "EVENTNAME_SET_SOUND", 0.9f, 0.3f);
            Assert.Equal(0.6f, G.resMgr.mainBGMusic.volume);
            Assert.Equal(0.3f, SoundManager.Instance.sfxSource.volume);
            Assert.Equal(0.3f, G.playerGO.GetComponent<AudioSource>().volume);
        }
    }
}
