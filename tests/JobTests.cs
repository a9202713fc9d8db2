/*
 * End-to-end tests drive the example game frame by frame through the GameTest helpers. They check
 * the scene, PlayerPrefs, the rank server's goods and the printed log. The base setup only loads
 * scene 1, so most tests call Boot or Play before acting; Job01 instead starts again from scene 0.
 * Tests act through button paths, Host collisions and triggers, and the lygame host switches such
 * as IsCommentAnswer and ConfirmExitAnswer. They read the results through GlobalManager's
 * managers. After Boot the diamond balance is 50, and several tests count their changes from it.
 */
using System.Linq;
using EvriDor.Managers;
using EvriDor.Modules;
using EvriDor.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EvriDor.Tests
{
    public class JobTests : GameTest
    {
        [Fact]
        public void Job01_StartShowsLogoThenStopsAtTheSignatureToast()
        {
            // Host.Reset drops the scene 1 the base setup loaded, so this test watches the
            // start-up from scene 0. Console output stays redirected, so Log keeps filling.
            Host.Reset();
            Example.Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            // Four seconds cover the splash ad, the move to scene 1 and the signature check.
            // checkSignature answers false, so the loader shows its toast and SdkLoader.init never
            // runs.
            Frames(4f);
            Assert.Contains("LyAds.openAd splash", Log);
            Assert.Contains("Scene 1 loaded.", Log);
            Assert.Contains("showToast 签名无效", Log);
            Assert.DoesNotContain("SdkLoader.init", Log);
        }

        [Fact]
        public void Job02_BootReachesTheMainMenu()
        {
            // The value is set before Boot because it is read during start-up; the main music
            // source ends at 0.3.
            PlayerPrefs.SetFloat("SET_MUSIC", 0.3f);
            Boot();
            Assert.Contains("SdkLoader.init", Log);
            // A fresh player gets a generated name: the fixed prefix followed by exactly four
            // digits.
            Assert.Matches("^游客\\d{4}$", G.dataMgr.UserInfo.user_name);
            Assert.Equal("50", UI<Text>("MainUI/DiamondNum").text);
            Assert.Equal(GameController.GameState.Normal, G.gameCtrl.CurGameState);
            Assert.True(G.resMgr.mainUIGO.activeInHierarchy);
            Assert.Equal("Normal", G.dataMgr.CurrentBallMat.name);
            Assert.Equal(0.3f, G.resMgr.mainBGMusic.volume);
        }

        /// <summary>
        /// Story mode opens on a cut scene, so its state is CutScene rather than Playing; the other
        /// checks hold for all three modes.
        /// </summary>
        [Theory]
        [InlineData(GameController.GameMode.Level, GameController.GameState.Playing)]
        [InlineData(GameController.GameMode.Infinite, GameController.GameState.Playing)]
        [InlineData(GameController.GameMode.Story, GameController.GameState.CutScene)]
        public void Job03_MenuStartsAGameInEachMode(GameController.GameMode mode, GameController.GameState state)
        {
            Play(mode);
            Assert.Equal(mode, G.gameCtrl.CurrentGameMode);
            Assert.Equal(state, G.gameCtrl.CurGameState);
            Assert.False(G.resMgr.mainUIGO.activeSelf);
            Assert.True(G.resMgr.levelUIGO.activeSelf);
            Assert.True(G.playerGO.activeInHierarchy);
            Assert.NotEmpty(Floors());
        }
    
        [Fact]
        public void Job04_LevelIsBuiltFromTheDataAndInfiniteAddsModules()
        {
            Boot();
            // Level 6 is picked because its layout holds a diamond, a thorn and a capsule. The
            // assertions here, Thorn and Job12 find them by floor, ground and slot index.
            G.dataMgr.CurrentLevelID = 6;
            Click("MainUI/LevelBtn");
            Level level = G.dataMgr.GetLevel(6);
            Transform[] floors = Floors();
            Assert.Equal(level.FloorAmount - 1, floors.Length);
            Assert.Equal(new[] { "ground_120", "ground_90", "ground_60" }, floors[3].Cast<Transform>().Select(t => t.name));
            // Floor 1 is turned 90 degrees about y: Euler(0, 90, 0) has a y component of sin 45°,
            // about 0.707, compared to three decimals.
            Assert.Equal(Quaternion.Euler(0, 90, 0).y, floors[1].rotation.y, 3);
            // Slot lookups go floor, ground child, slot: floor 1 ground 0 slot 0 holds the
            // diamond, floor 2 ground 0 slot 1 the thorn, and floor 4 ground 1 slot 1 the capsule.
            Assert.Equal("Diamond(Clone)", G.terrMgr.GetGroundSlotList(floors[1].GetChild(0))[0].GetChild(0).name);
            Assert.Equal("Thorn(Clone)", G.terrMgr.GetGroundSlotList(floors[2].GetChild(0))[1].GetChild(0).name);
            Assert.Equal("InvincibleCapsule(Clone)", G.terrMgr.GetGroundSlotList(floors[4].GetChild(1))[1].GetChild(0).name);
            Assert.Single(G.resMgr.levelItemsGO.transform.Cast<Transform>(), t => t.tag == "VFX_Fog");
            Assert.Single(G.resMgr.levelItemsGO.transform.Cast<Transform>(), t => t.tag == "Finish");
            LevelUI ui = G.mainUiScript.levelUI;
            Assert.Equal("第6关", ui.levelTxt.text);
            // The progress indicator's maximum equals the count of active floors, one fewer than
            // the level's FloorAmount.
            Assert.Equal(floors.Length, ui.indicator.maxValue);
            Assert.Equal(level.BgFileName, ui.bgImg.texture.name);
            Assert.Equal(1, G.resMgr.levelUIGO.transform.GetChild(1).childCount);

            // Closing the fail panel leads back to the main menu, where infinite mode is started
            // on the same scene. The extra frame lets it finish building before the floors are
            // counted.
            Click("LevelUI/FailUI/CloseBtn");
            Click("MainUI/InfiniteBtn");
            Host.Step();
            int built = Floors().Length;
            // Infinite mode builds no active Finish. Passing all but four floors must still leave
            // more than four, so floors are added as others are passed. With 10 built, six passes
            // would otherwise leave four.
            Assert.DoesNotContain(G.resMgr.levelItemsGO.transform.Cast<Transform>(), t => t.gameObject.activeSelf && t.tag == "Finish");
            for (int i = 0; i < built - 4; i++)
            {
                PassFloor();
            }
            Assert.True(Floors().Length > 4);
        }

        [Fact]
        public void Job05_BounceOnAGround()
        {
            Play(GameController.GameMode.Level);
            Collider ground = GroundOf(Floors()[0]);
            // The contact point lies on the first floor's ground. The bounce sets the ball's
            // upward velocity to exactly 118 and plays the ball's sound.
            Host.Collide(BallCollider, ground, new Vector3(0, 0.5f, 17.5f));
            Assert.Equal(118f, G.playerGO.GetComponent<Rigidbody>().velocity.y);
            Assert.True(G.playerGO.GetComponent<AudioSource>().isPlaying);
            // The bounce leaves a mark named for the Normal skin under the ground's first child
            // and a splash under parPoint; a plain bounce leaves the combo count at 0.
            Assert.Equal("bloodBlock_Normal(Clone)", ground.transform.GetChild(0).GetChild(0).name);
            Assert.Equal("splash_Normal(Clone)", GameObject.Find("parPoint").transform.GetChild(0).name);
            Assert.Equal(0, G.dataMgr.CurrentComboBlockCount);
        }

        [Fact]
        public void Job06_PassAFloor()
        {
            Play(GameController.GameMode.Level);
            Transform floor = Floors()[0];
            Transform ground = floor.GetChild(0);
            Transform slot = G.terrMgr.GetGroundSlotList(Floors()[1].GetChild(0))[0];
            // A diamond is spawned from the GroundObjs pool into floor 1's first slot, so the
            // second pass can show it cleared along with that floor.
            PathologicalGames.PoolManager.Pools["GroundObjs"].Spawn(G.resMgr.CreateGameObject("Diamond").transform, slot.position, slot.rotation, slot);
            PassFloor();
            // The first pass scores 1 and shows a +1 popup. The floor is deactivated and handed
            // back under the Floors pool while its ground plays the break animation.
            Assert.Equal(1, G.PlayerScore);
            Assert.Equal("+1", G.resMgr.scorePointGO.transform.GetChild(0).GetComponent<Text>().text);
            Assert.False(floor.gameObject.activeSelf);
            Assert.Equal(PathologicalGames.PoolManager.Pools["Floors"].transform, floor.parent);
            Assert.True(ground.GetComponent<Ground>().breakAnimation.gameObject.activeInHierarchy);
            Assert.Equal(SoundManager.Instance.sfxClips[(int)AudioClips.SmallCrush], SoundManager.Instance.sfxSource.clip);
            // The pitch is kept so the test can show that a second pass in a row raises it.
            float pitch = SoundManager.Instance.sfxSource.pitch;
            // The second pass in a row is worth 2, so the score goes from 1 to 3. Despawning floor
            // 1 empties the diamond's slot, and the indicator reads 2.
            PassFloor();
            Assert.Equal(0, slot.childCount);
            Assert.Equal(3, G.PlayerScore);
            Assert.True(SoundManager.Instance.sfxSource.pitch > pitch);
            Assert.Equal(2, G.mainUiScript.levelUI.indicator.value);
            Assert.False(G.IsPlayerInvincible);
            // A third pass in a row makes the ball invincible.
            PassFloor();
            Assert.True(G.IsPlayerInvincible);

            Transform next = Floors()[0];
            // Landing on the next ground while invincible smashes that floor and ends the
            // invincibility; after three passes and the smash the block count is 4.
            Host.Collide(BallCollider, GroundOf(next), Vector3.zero);
            Host.Step();
            Assert.False(next.gameObject.activeSelf);
            Assert.False(G.IsPlayerInvincible);
            Assert.Equal(4, G.dataMgr.CurrentBlockCount);
        }

        [Fact]
        public void Job07_CameraFollowsTheBallDownOnly()
        {
            Play(GameController.GameMode.Level);
            Transform cam = G.camMgr.mainCamGo.transform;
            float start = cam.position.y;
            // Dropping the ball to y -100 pulls the camera down to y -50. Raising the ball to 10
            // afterwards leaves the camera at -50, so it only moves down, and its z stays 127.
            G.playerGO.transform.position = new Vector3(0, -100f, 17.5f);
            Host.Step();
            Assert.Equal(-50f, cam.position.y, 3);
            G.playerGO.transform.position = new Vector3(0, 10f, 17.5f);
            Host.Step();
            Assert.Equal(-50f, cam.position.y, 3);
            Assert.Equal(127f, cam.position.z);
            // Restart puts the camera back at its starting height at once, without a frame step.
            G.gameCtrl.OnRestartGame();
            Assert.Equal(start, cam.position.y, 3);
        }

        /// <summary>
        /// Returns the thorn of level 6 at floor 2, ground 0, slot 1. Its first child carries the
        /// collider, and its parent is the part that turns. Floors() is read again on each call, so
        /// the floor index would shift once floors were passed.
        /// </summary>
        private static Collider Thorn()
        {
            Transform floor = Floors()[2];
            return G.terrMgr.GetGroundSlotList(floor.GetChild(0))[1].GetChild(0).GetChild(0).GetComponent<Collider>();
        }

        [Fact]
        public void Job08_HazardOpensTheRevivePanelAndConfirmRevives()
        {
            Boot();
            G.dataMgr.CurrentLevelID = 6;
            Click("MainUI/LevelBtn");
            // Touching the thorn opens the revive offer at 10 diamonds and sets timeScale to 0,
            // pausing play.
            Host.Trigger(BallCollider, Thorn());
            LevelUI ui = G.mainUiScript.levelUI;
            Assert.True(ui.revivePanel.activeSelf);
            Assert.Contains("10", ui.prizeOfferText.text);
            Assert.Equal(0f, Time.timeScale);
            // Confirming spends the offer, taking 50 diamonds to 40. Play resumes with the ball
            // invincible, so the next thorn hit opens no panel.
            Click("LevelUI/RevivePanel/ConfirmBtn");
            Assert.Equal(40, Diamonds);
            Assert.Equal(GameController.GameState.Playing, G.gameCtrl.CurGameState);
            Assert.True(G.IsPlayerInvincible);
            Host.Trigger(BallCollider, Thorn());
            Assert.False(ui.revivePanel.activeSelf);

            // With invincibility cleared by hand, the next death raises the offer from 10 to 20.
            // Cancelling goes to the fail panel and spends nothing, leaving 40.
            G.IsPlayerInvincible = false;
            Host.Trigger(BallCollider, Thorn());
            Assert.Contains("20", ui.prizeOfferText.text);
            Click("LevelUI/RevivePanel/CancelBtn");
            Assert.True(G.resMgr.failUIGO.activeSelf);
            Assert.Equal(40, Diamonds);
        }

        [Fact]
        public void Job09_GameOverPanelsReplayAndClose()
        {
            Play(GameController.GameMode.Level);
            // One pass gives a score of 1. The fail panel shows it as both score and best, and the
            // fail ad and failLevel event report it for level_1.
            PassFloor();
            Ball.GameOver();
            Host.Step();
            Assert.Equal("1", UI<Text>("LevelUI/FailUI/Score").text);
            Assert.Equal("历史最高分 1", UI<Text>("LevelUI/FailUI/HighScore").text);
            Assert.True(UI<AudioSource>("LevelUI/FailUI").isPlaying);
            Assert.False(G.resMgr.mainBGMusic.isPlaying);
            Assert.Contains("LyAds.openAd level_fail", Log);
            Assert.Contains("LyAnalytics.failLevel level_1 1", Log);
            // Replay clears the panel and the score and resumes play; Close after a second death
            // returns to the main menu in the Normal state.
            Click("LevelUI/FailUI/ReplayBtn");
            Assert.False(G.resMgr.failUIGO.activeSelf);
            Assert.Equal(0, G.PlayerScore);
            Assert.Equal(GameController.GameState.Playing, G.gameCtrl.CurGameState);
            Ball.GameOver();
            Host.Step();
            Click("LevelUI/FailUI/CloseBtn");
            Assert.True(G.resMgr.mainUIGO.activeSelf);
            Assert.False(G.resMgr.levelUIGO.activeSelf);
            Assert.Equal(GameController.GameState.Normal, G.gameCtrl.CurGameState);

            // Four other players score 0, 100, 200 and 300. After the infinite run scores 1, the
            // order is p3, p2, p1, the player, p0. The end panel's top three are p3, p2, p1, and
            // the full list has 5 rows.
            for (int i = 0; i < 4; i++)
            {
                lygame.LyGameRank.AddRankUser(new lygame.GameRankUserInfo { user_name = "p" + i, score = (100 * i) + "", head_id = "1" });
            }
            Click("MainUI/InfiniteBtn");
            PassFloor();
            Ball.GameOver();
            Host.Step();
            Assert.True(UI<Transform>("LevelUI/FailUI/InfinEnd").gameObject.activeSelf);
            Assert.Equal(new[] { "p3", "p2", "p1" }, UI<Transform>("LevelUI/FailUI/InfinEnd/IconList").Cast<Transform>().Select(t => t.GetComponent<EndIconUI>().username.text));
            // The score is submitted exactly once for the game over. The generated name is saved
            // under SET_NAME, and the record's best becomes 1.
            Assert.Single(Log.Split('\n'), line => line.Contains("LyGameRank.submitRankScore 1"));
            Assert.Equal(G.dataMgr.UserInfo.user_name, PlayerPrefs.GetString("SET_NAME"));
            Assert.Equal("1", G.dataMgr.UserInfo.score);
            Click("LevelUI/FailUI/InfinEnd/ShowAllRankBtn");
            Assert.Equal(5, UI<Transform>("LevelUI/RankUI/RankList").childCount);
        }

        [Fact]
        public void Job10_LevelFinishShowsWinThenTheNextLevel()
        {
            Play(GameController.GameMode.Level);
            // Touching Finish shows the win panel and reports level 1 finished with score 0, since
            // no floor was passed.
            Collider finish = G.resMgr.levelItemsGO.transform.Cast<Transform>().First(t => t.tag == "Finish").GetComponent<Collider>();
            Host.Collide(BallCollider, finish, Vector3.zero);
            Assert.True(G.resMgr.winUIGO.activeSelf);
            Assert.Contains("LyAnalytics.finishLevel level_1 0", Log);
            // With isComment answering true, the win stops on the comment tip, and level 1 stays
            // current until the tip is closed.
            lygame.LyGames.IsCommentAnswer = true;
            Frames(4f);
            Assert.True(UI<Transform>("LevelUI/WinUI/CommentTip").gameObject.activeSelf);
            Assert.Equal(1, G.dataMgr.CurrentLevelID);
            Click("LevelUI/WinUI/CommentTip/CloseBtn");
            Host.Step();
            // Closing the tip moves on to level 2, saves 2 as the highest level, hides the win
            // panel and updates the label.
            Assert.Equal(2, G.dataMgr.CurrentLevelID);
            Assert.Equal(2, PlayerPrefs.GetInt("HighestLevel"));
            Assert.False(G.resMgr.winUIGO.activeSelf);
            Assert.Equal("第2关", G.mainUiScript.levelUI.levelTxt.text);

            // Only an active Finish is taken, so an inactive one left under levelItemsGO is
            // skipped. This second win opens the level_win ad and saves 3.
            Host.Collide(BallCollider, G.resMgr.levelItemsGO.transform.Cast<Transform>().First(t => t.gameObject.activeSelf && t.tag == "Finish").GetComponent<Collider>(), Vector3.zero);
            Frames(4f);
            Assert.Contains("LyAds.openAd level_win", Log);
            Assert.Equal(3, PlayerPrefs.GetInt("HighestLevel"));
        }

        [Fact]
        public void Job11_StoryCutSceneCountdownAndCombinedBalls()
        {
            Play(GameController.GameMode.Story);
            CutSceneController cut = G.mainUiScript.levelUI.cutSceneCtrl;
            Assert.True(cut.openingCutScenes[0].gameObject.activeSelf);
            // The ball is kinematic while the opening cut scene shows. A click plus two frames
            // dismisses the scene and starts play with physics.
            Assert.True(G.playerGO.GetComponent<Rigidbody>().isKinematic);
            Host.Click();
            Host.Step();
            Host.Step();
            Assert.Equal(GameController.GameState.Playing, G.gameCtrl.CurGameState);
            Assert.False(G.playerGO.GetComponent<Rigidbody>().isKinematic);
            // The story timer counts down three minutes: after half a second 179.5 seconds remain,
            // shown as 2 : 59.
            Frames(0.5f);
            Assert.Equal("2 : 59", G.mainUiScript.levelUI.remainTime.text);

            Transform girlFloor = Floors()[4];
            // Landing on floor 4's ground opens the combine cut scene within 0.6 seconds. A click
            // closes it, and a second later the combined ball is invincible.
            Host.Collide(BallCollider, GroundOf(girlFloor), Vector3.zero);
            Frames(0.6f);
            Assert.True(cut.combineCutScene.gameObject.activeSelf);
            Host.Click();
            Host.Step();
            Assert.False(cut.combineCutScene.gameObject.activeSelf);
            Frames(1f);
            Assert.True(G.IsPlayerInvincible);
            Assert.Contains("CombineBalls called!", Log);
            G.IsPlayerInvincible = false;
            // After combining, two passes in a row are enough to make the ball invincible again.
            PassFloor();
            PassFloor();
            Assert.True(G.IsPlayerInvincible);

            // Running out the 180-second timer ends the story on the fail panel, which shows the
            // story-end line in the high-score text.
            Frames(180f);
            Assert.True(G.resMgr.failUIGO.activeSelf);
            Assert.Contains("剧情模式结束", UI<Text>("LevelUI/FailUI/HighScore").text);
        }

        [Fact]
        public void Job12_PickupsAndObstacles()
        {
            Boot();
            G.dataMgr.CurrentLevelID = 6;
            Click("MainUI/LevelBtn");
            Transform diamond = G.terrMgr.GetGroundSlotList(Floors()[1].GetChild(0))[0].GetChild(0);
            // The diamond is picked up by touching its child collider: one diamond added, 50 to
            // 51, shown in the level UI, and the pickup deactivated.
            Host.Trigger(BallCollider, diamond.GetChild(0).GetComponent<Collider>());
            Assert.Equal(51, Diamonds);
            Assert.Equal("51", G.mainUiScript.levelUI.diamondNum.text);
            Assert.False(diamond.gameObject.activeSelf);

            Transform capsule = G.terrMgr.GetGroundSlotList(Floors()[4].GetChild(1))[1].GetChild(0);
            // The capsule makes the ball's collider a trigger and the ball invincible. After 3.1
            // seconds the collider is solid again and the capsule is gone.
            Host.Trigger(BallCollider, capsule.GetChild(0).GetComponent<Collider>());
            Assert.True(BallCollider.isTrigger);
            Assert.True(G.IsPlayerInvincible);
            Frames(3.1f);
            Assert.False(BallCollider.isTrigger);
            Assert.False(capsule.gameObject.activeSelf);

            Transform thorn = Thorn().transform.parent;
            // Over one second the thorn turns, so its local rotation's y grows. Touching a
            // collider tagged InvisibleBoundary reverses it, so half a second later y is smaller.
            Frames(1f);
            float turned = thorn.localRotation.y;
            Assert.True(turned > 0);
            GameObject boundary = new GameObject("Boundary");
            boundary.tag = "InvisibleBoundary";
            Host.Trigger(Thorn(), boundary.AddComponent<BoxCollider>());
            Frames(0.5f);
            Assert.True(thorn.localRotation.y < turned);

            Transform fog = G.resMgr.levelItemsGO.transform.Cast<Transform>().First(t => t.tag == "VFX_Fog");
            // Fog reaching the RecycleTrigger is deactivated and returned under the Particles
            // pool.
            Host.Trigger(GameObject.Find("RecycleTrigger").GetComponent<Collider>(), fog.GetComponent<Collider>());
            Assert.False(fog.gameObject.activeSelf);
            Assert.Equal(PathologicalGames.PoolManager.Pools["Particles"].transform, fog.parent);
        }
    
        [Fact]
        public void Job13_PauseResumeAndExit()
        {
            Play(GameController.GameMode.Level);
            // Pause sets timeScale to 0, Resume returns to Playing, and the Escape key opens the
            // same pause panel.
            Click("LevelUI/Pause");
            Assert.True(G.resMgr.pauseUIGO.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Click("LevelUI/PauseUI/ResumeBtn");
            Assert.False(G.resMgr.pauseUIGO.activeSelf);
            Assert.Equal(GameController.GameState.Playing, G.gameCtrl.CurGameState);
            Host.Press(KeyCode.Escape);
            Host.Step();
            Assert.True(G.resMgr.pauseUIGO.activeSelf);
            // Exit shows the confirm dialog. A refusal leaves the app running; a confirmation
            // requests quit and reports level_1 failed with score 0.
            Click("LevelUI/PauseUI/ExitBtn");
            Assert.False(Host.QuitRequested);
            lygame.LyGames.ConfirmExitAnswer = true;
            Click("LevelUI/PauseUI/ExitBtn");
            Assert.True(Host.QuitRequested);
            Assert.Contains("LyAnalytics.failLevel level_1 0", Log);
        }

        [Fact]
        public void Job14_SkinsAndTheirUnlockShownOnce()
        {
            Boot();
            // Skin index 2 gives Basketball for the material, the splash and the effect material.
            // Finishing level 10 moves to 11 and shows the Tennis unlock.
            G.dataMgr.CurrentSkinIndex = 2;
            PlayerPrefs.SetInt("HighestLevel", 10);
            G.dataMgr.CurrentLevelID = 10;
            Click("MainUI/LevelBtn");
            Host.Step();
            Assert.Equal("Basketball", G.playerGO.GetComponent<MeshRenderer>().material.name);
            Assert.Equal("splash_Basketball", G.dataMgr.CurrentBallSplash.name);
            Assert.Equal("Basketball", G.dataMgr.CurrentBallEffMat.name);
            LevelUI ui = G.mainUiScript.levelUI;
            Assert.False(ui.skinUnlockBg.gameObject.activeSelf);
            Host.Collide(BallCollider, G.resMgr.levelItemsGO.transform.Cast<Transform>().First(t => t.tag == "Finish").GetComponent<Collider>(), Vector3.zero);
            Frames(4f);
            Assert.Equal(11, G.dataMgr.CurrentLevelID);
            Assert.True(ui.skinUnlockBg.gameObject.activeSelf);
            Assert.Equal("choose_skin_Tennis", ui.skinUnlock.sprite.name);
            // The Tennis flag SkinUnlockHasShown_Tennis is set to 1, while the
            // SkinUnlockShow_Football key still reads 0.
            Assert.Equal(1, PlayerPrefs.GetInt("SkinUnlockHasShown_Tennis"));
            Assert.Equal(0, PlayerPrefs.GetInt("SkinUnlockShow_Football"));
            // The banner closes after about two seconds and play goes on. A second
            // DisplaySkinUnlock for Tennis shows nothing, because its flag is set.
            Frames(2.1f);
            Assert.False(ui.skinUnlockBg.gameObject.activeSelf);
            Assert.Equal(GameController.GameState.Playing, G.gameCtrl.CurGameState);
            ui.DisplaySkinUnlock("Tennis");
            Assert.False(ui.skinUnlockBg.gameObject.activeSelf);
        }

        [Fact]
        public void Job15_VolumeIsSavedAndSentToEverySource()
        {
            Play(GameController.GameMode.Level);
            // Setting a slider's value fires onValueChanged, which saves SET_MUSIC or SET_SOUND
            // and pushes the volume to the music, effect and ball sources. A value equal to the
            // current one would fire nothing.
            UI<Slider>("MainUI/MusicSlider").value = 0.4f;
            UI<Slider>("MainUI/SoundSlider").value = 0.2f;
            Assert.Equal(0.4f, PlayerPrefs.GetFloat("SET_MUSIC"));
            Assert.Equal(0.2f, PlayerPrefs.GetFloat("SET_SOUND"));
            Assert.Equal(0.4f, G.resMgr.mainBGMusic.volume);
            Assert.Equal(0.2f, SoundManager.Instance.sfxSource.volume);
            Assert.Equal(0.2f, G.playerGO.GetComponent<AudioSource>().volume);
        }

        [Fact]
        public void Job16_DailySignInPaysTheDaysReward()
        {
            Boot();
            SignInUI signIn = G.mainUiScript.signInUI;
            // Sign-in pops up on a fresh boot. Signing pays 5 diamonds, 50 to 55, stores today's
            // date as a yyyyMMdd number in goods -1 and 1 in goods -2, then closes. A second check
            // on the same day keeps the panel closed.
            Assert.True(signIn.gameObject.activeSelf);
            Click("MainUI/SignInUI/SignInBtn");
            Assert.Equal(55, Diamonds);
            Assert.Equal("55", UI<Text>("MainUI/DiamondNum").text);
            Assert.Equal(int.Parse(System.DateTime.Today.ToString("yyyyMMdd")), lygame.LyGameRank.getSelfGoods(Tools.Tools.mode_id, -1, 0));
            Assert.Equal(1, lygame.LyGameRank.getSelfGoods(Tools.Tools.mode_id, -2, 0));
            Assert.False(signIn.gameObject.activeSelf);
            signIn.CheckAutoPopOut();
            Assert.False(signIn.gameObject.activeSelf);
        }

        /// <summary>
        /// Creates the two arrow objects and a page with a ScrollRect before adding the view, then
        /// steps one frame so the view's start-up runs with them in place.
        /// </summary>
        public static StartPageScrollView BuildStartPage()
        {
            new GameObject("toLeft");
            new GameObject("toRight");
            GameObject page = new GameObject("StartPage");
            page.AddComponent<ScrollRect>();
            StartPageScrollView view = page.AddComponent<StartPageScrollView>();
            Host.Step();
            return view;
        }

        [Fact]
        public void Job17_StartPageSnapsToTheNearestPage()
        {
            StartPageScrollView view = BuildStartPage();
            // Starting a drag makes toLeft unfindable. Dropping at 0.7 snaps to page 1, where
            // toLeft is back and toRight is not, and over two seconds the position passes 0.99.
            view.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData());
            GameObject toLeft = GameObject.Find("toLeft");
            Assert.Null(toLeft);
            ScrollRect rect = view.GetComponent<ScrollRect>();
            rect.horizontalNormalizedPosition = 0.7f;
            view.OnEndDrag(new UnityEngine.EventSystems.PointerEventData());
            Assert.Equal(1, view.GetCurrPosIndex());
            Assert.NotNull(GameObject.Find("toLeft"));
            Assert.Null(GameObject.Find("toRight"));
            Frames(2f);
            Assert.True(rect.horizontalNormalizedPosition > 0.99f);
        }

        [Fact]
        public void Job18_RankListRows()
        {
            Play(GameController.GameMode.Level);
            // head_id is i % 2, so p4 and p2 get 0 and p3 and p1 get 1. The rows then show 0 as
            // set_male and 1 as set_female.
            for (int i = 1; i <= 4; i++)
            {
                lygame.LyGameRank.AddRankUser(new lygame.GameRankUserInfo { user_name = "p" + i, score = (10 * i) + "", head_id = (i % 2) + "" });
            }
            // Activating the panel builds one row per rank entry, highest score first. The top row
            // shows the first crown instead of a number, and the fourth row shows 4.
            G.resMgr.rankUIGO.SetActive(true);
            RankListItem[] rows = UI<Transform>("LevelUI/RankUI/RankList").Cast<Transform>().Select(t => t.GetComponent<RankListItem>()).ToArray();
            Assert.Equal(new[] { "p4", "p3", "p2", "p1" }, rows.Select(r => r.userName.text));
            Assert.Equal("40", rows[0].userScore.text);
            Assert.True(rows[0].crownRank.gameObject.activeSelf);
            Assert.Equal("rank_crown_1", rows[0].crownRank.sprite.name);
            Assert.False(rows[0].numRank.gameObject.activeSelf);
            Assert.True(rows[3].numRank.gameObject.activeSelf);
            Assert.Equal("4", rows[3].numRank.text);
            Assert.Equal("set_male", rows[0].avatar.sprite.name);
            Assert.Equal("set_female", rows[1].avatar.sprite.name);
            // Turning the panel off and on again rebuilds the rows rather than adding to them, so
            // there are still 4.
            G.resMgr.rankUIGO.SetActive(false);
            G.resMgr.rankUIGO.SetActive(true);
            Host.Step();
            Assert.Equal(4, UI<Transform>("LevelUI/RankUI/RankList").childCount);
        }

        [Fact]
        public void Job19_GradientBackgroundColours()
        {
            Boot();
            GameObject bg = new GameObject("Bg");
            GradientBgController gradient = bg.AddComponent<GradientBgController>();
            gradient.mRenderer = bg.AddComponent<MeshRenderer>();
            gradient.mRenderer.material = Resources.Load<Material>("Materials/gradient");
            // SetMatColors copies MatColorManager's top and bottom background colours into the
            // gradient material; the last check shows a real colour was set, not clear.
            gradient.SetMatColors();
            Assert.Equal(MatColorManager.Instance.BgTopColor, gradient.mRenderer.material.GetColor("_TopColor"));
            Assert.Equal(MatColorManager.Instance.BgBottomColor, gradient.mRenderer.material.GetColor("_BottomColor"));
            Assert.NotEqual(Color.clear, gradient.mRenderer.material.GetColor("_TopColor"));
        }

        [Fact]
        public void Job20_SoundEffectsAndMusic()
        {
            Boot();
            Assert.True(G.resMgr.mainBGMusic.isPlaying);
            SoundManager sound = SoundManager.Instance;
            // BigCrush plays sfxClips[0] on sfxSource; with IsSound at 0 the next effect stays
            // silent.
            sound.PlaySfx(AudioClips.BigCrush);
            Assert.Equal(sound.sfxClips[0], sound.sfxSource.clip);
            Assert.True(sound.sfxSource.isPlaying);
            sound.sfxSource.Stop();
            PlayerPrefs.SetInt("IsSound", 0);
            sound.PlaySfx(AudioClips.SmallCrush);
            Assert.False(sound.sfxSource.isPlaying);
            sound.PlaySfx(AudioClips.BgMusic);
            PlayerPrefs.SetInt("IsSound", 1);
            // After sound is turned back on with a combo count of 1, bgmSource holds sfxClips[2],
            // playing at volume 0.5 and pitch 1. The SmallCrush effect is sfxClips[1].
            G.dataMgr.CurrentComboBlockCount = 1;
            sound.PlaySfx(AudioClips.SmallCrush);
            Assert.Equal(sound.sfxClips[2], sound.bgmSource.clip);
            Assert.Equal(0.5f, sound.bgmSource.volume);
            Assert.Equal(1f, sound.bgmSource.pitch);
            Assert.True(sound.bgmSource.isPlaying);
            Assert.Equal(sound.sfxClips[1], sound.sfxSource.clip);
        }

        [Fact]
        public void Job21_DebugTools()
        {
            Boot();
            PlayerPrefs.SetInt("HighestLevel", 9);
            DataSetter setter = new GameObject("Debug").AddComponent<DataSetter>();
            // Within 0.2 seconds the debug components act on their own. HighestLevel is deleted,
            // PlayerIniHighScr becomes 77, and the invincibility, FPS and rect readouts are filled
            // in.
            setter.deleteHighestLevel = true;
            setter.setHighestScore = true;
            setter.highestScore = 77;
            GameObject debug = new GameObject("DebugText");
            DebugText debugText = debug.AddComponent<DebugText>();
            debugText.debugText = debug.AddComponent<Text>();
            debugText.fakeLastSignDate = 20200101;
            FPSDisplay fps = debug.AddComponent<FPSDisplay>();
            fps.fpsDisplay = new GameObject("Fps").AddComponent<Text>();
            TestScript test = new GameObject("Test").AddComponent<Rigidbody>().gameObject.AddComponent<TestScript>();
            test.TransformPos = debug.AddComponent<Text>();
            test.RectPos = test.TransformPos;
            // TestScript applies an angular velocity of (0, 2, 0) to the Rigidbody and writes rect
            // bounds of -0.5 to 0.5 into its text.
            test.angularVelocity = new Vector3(0, 2, 0);
            Frames(0.2f);
            Assert.False(PlayerPrefs.HasKey("HighestLevel"));
            Assert.Equal(77, PlayerPrefs.GetInt("PlayerIniHighScr"));
            Assert.Equal("IsInvincible =False", debugText.debugText.text);
            Assert.StartsWith("FPS: ", fps.fpsDisplay.text);
            Assert.Equal(2f, test.GetComponent<Rigidbody>().angularVelocity.y);
            Assert.Contains("xMin: -0.5 xMax: 0.5", test.RectPos.text);

            // AddDiamond(5) raises the shown balance from 50 to 55. Setting the fake last sign
            // date reopens the hidden sign-in panel, and the fake infinite submission makes the
            // record's score 100.
            debugText.AddDiamond(5);
            Assert.Equal("55", UI<Text>("MainUI/DiamondNum").text);
            G.mainUiScript.signInUI.gameObject.SetActive(false);
            debugText.SetFakeLastSignDate();
            Assert.True(G.mainUiScript.signInUI.gameObject.activeSelf);
            debugText.SubmitFakeInfiniteHighScore();
            Assert.Equal("100", G.dataMgr.UserInfo.score);
        }

        [Fact]
        public void Job22_SceneHelpers()
        {
            // The base setup's load of scene 1 has already set flat ambient light and a depth
            // texture on the main camera.
            Assert.Equal(UnityEngine.Rendering.AmbientMode.Flat, RenderSettings.ambientMode);
            Assert.Equal(DepthTextureMode.Depth, Camera.main.depthTextureMode);

            GameObject spent = new GameObject("Spent");
            ParticleSystem ps = spent.AddComponent<ParticleSystem>();
            // ParticalesCtrl destroys its object once the 0.5-second system finishes: it is still
            // there at 0.3 seconds and gone by 0.6.
            ps.duration = 0.5f;
            ps.Play();
            spent.AddComponent<ParticalesCtrl>();
            Frames(0.3f);
            Assert.True(spent);
            Frames(0.3f);
            Assert.False(spent);

            Play(GameController.GameMode.Level);
            PassFloor();
            // The +1 popup grows past half scale within 0.2 seconds and is destroyed by 0.6
            // seconds.
            Transform popup = G.resMgr.scorePointGO.transform.GetChild(0);
            Frames(0.2f);
            Assert.True(popup.localScale.x > 0.5f);
            Frames(0.4f);
            Assert.False(popup);

            // The ground comes from an active floor named Floor_…. Passing it detaches its break
            // debris, which returns under the ground, inactive, after about 1.1 seconds.
            Transform ground = G.resMgr.levelItemsGO.transform.Cast<Transform>().First(t => t.gameObject.activeSelf && t.name.StartsWith("Floor_")).GetChild(0);
            AnimResetter debris = ground.GetComponent<Ground>().breakAnimation;
            PassFloor();
            Assert.Null(debris.transform.parent);
            Frames(1.1f);
            Assert.Equal(ground, debris.transform.parent);
            Assert.False(debris.gameObject.activeSelf);
        }

        [Fact]
        public void Job23_AwakenAdAndExitConfirmation()
        {
            Boot();
            // With allowAwakenAds true, Awaken opens the awaken ad. With it false, the ad is
            // skipped and the flag is set back to true, so only one awaken ad is logged.
            lygame.LyGames.Awaken();
            Assert.Contains("LyAds.openAd awaken", Log);
            DataManager.allowAwakenAds = false;
            lygame.LyGames.Awaken();
            Assert.True(DataManager.allowAwakenAds);
            Assert.Single(Log.Split('\n'), l => l.Contains("openAd awaken"));
            // Outside a level the exit dialog quits only when confirmed, and no failLevel is
            // logged.
            G.gameCtrl.OnGameExit();
            Assert.False(Host.QuitRequested);
            lygame.LyGames.ConfirmExitAnswer = true;
            G.gameCtrl.OnGameExit();
            Assert.True(Host.QuitRequested);
            Assert.DoesNotContain("failLevel", Log);
        }

        [Fact]
        public void Job24_ShareFromTheFailPanel()
        {
            // The share switches are set before Play so the fail panel shows its share button. A
            // successful share logs the start and success events and a toast; a failed one logs a
            // failure toast.
            lygame.LyShare.Enabled = lygame.LyShare.Supported = true;
            lygame.LyShare.Result.shareResult = lygame.ShareResult.Success;
            Play(GameController.GameMode.Level);
            Ball.GameOver();
            Host.Step();
            Assert.True(UI<Transform>("LevelUI/FailUI/ShareBtn").gameObject.activeSelf);
            Click("LevelUI/FailUI/ShareBtn");
            Assert.Contains("LyAnalytics.eventNum share_start", Log);
            Assert.Contains("LyGames.showToast 分享成功", Log);
            Assert.Contains("LyAnalytics.eventNum share_suces", Log);
            lygame.LyShare.Result.shareResult = lygame.ShareResult.Fail;
            Click("LevelUI/FailUI/ShareBtn");
            Assert.Contains("LyGames.showToast 分享失败", Log);

            // After Replay, with sharing no longer supported, the next fail panel hides the
            // button.
            Click("LevelUI/FailUI/ReplayBtn");
            lygame.LyShare.Supported = false;
            Ball.GameOver();
            Host.Step();
            Assert.False(UI<Transform>("LevelUI/FailUI/ShareBtn").gameObject.activeSelf);
        }
    }
}
