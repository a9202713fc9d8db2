using System.Linq;
using EvriDor.Managers;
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
            Host.Reset();
            Example.Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            Frames(4f);
            Assert.Contains("LyAds.openAd splash", Log);
            Assert.Contains("Scene 1 loaded.", Log);
            Assert.Contains("showToast 签名无效", Log);
            Assert.DoesNotContain("SdkLoader.init", Log);
        }

        [Fact]
        public void Job02_BootReachesTheMainMenu()
        {
            PlayerPrefs.SetFloat("SET_MUSIC", 0.3f);
            Boot();
            Assert.Contains("SdkLoader.init", Log);
            Assert.Matches("^游客\\d{4}$", G.dataMgr.UserInfo.user_name);
            Assert.Equal("50", UI<Text>("MainUI/DiamondNum").text);
            Assert.Equal(GameController.GameState.Normal, G.gameCtrl.CurGameState);
            Assert.True(G.resMgr.mainUIGO.activeInHierarchy);
            Assert.Equal("Normal", G.dataMgr.CurrentBallMat.name);
            Assert.Equal(0.3f, G.resMgr.mainBGMusic.volume);
        }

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
    }
}
