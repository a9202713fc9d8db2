/*
 * Tracks the current game mode and game state and moves between them, pairing each transition with
 * a Time.timeScale value and the flags it sets on GlobalManager. Restarting rebuilds skin, player,
 * level, camera and score through GlobalManager's managers. It then opens a mode-specific banner
 * ad or, in Story mode, starts the opening cutscene. Story cutscene coroutines in GlobalManager
 * wait for CurGameState to become Playing, so OnResumeGame or OnPlayGame ends them. OnNormal tears
 * the level down and closes the banner opened for the mode.
 */
using UnityEngine;
using EvriDor.Tools;

namespace EvriDor.Managers
{
    public class GameController : WSingleton<GameController>
    { 
        private GlobalManager glbMgr;

        private GameState curGameState;

        public enum GameMode
        {
            Level,
            Infinite,
            Story,
            /// <summary>
            /// Classic shares Level's underlying value, so every comparison against Level also
            /// matches Classic.
            /// </summary>
            Classic = Level
        }

        public enum GameState
        {
            Normal,
            Playing,
            Pause,
            End,
            Exit,
            CutScene
        }

        public enum EndGameType
        {
            Normal,
            Win,
            Fail
        }

        public GameMode CurrentGameMode { get; set; }
        public GameState CurGameState
        {
            get { return curGameState; }
        }

        private GameController()
        {
        }

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            // The GlobalManager reference is cached here, and every transition below uses it.
            glbMgr = GlobalManager.Instance;
            CurrentGameMode = GameMode.Level;
        }

        public void OnPauseGame()
        {
            // A time scale of 0 halts physics and scaled timers, including WaitForSeconds in
            // GlobalManager's coroutines, until a later transition sets it back to 1.
            Time.timeScale = 0f;
            curGameState = GameState.Pause;
        }

        public void OnCutScene()
        {
            Time.timeScale = 1f;
            curGameState = GameState.CutScene;
        }
        
        public void OnResumeGame()
        {
            Time.timeScale = 1f;
            curGameState = GameState.Playing;
        }

        public void OnPlayGame()
        {
            glbMgr.IsCameraFollowing = true;
            Time.timeScale = 1f;
            curGameState = GameState.Playing;
        }

        public void OnRestartGame()
        {
            // init skin
            glbMgr.InitSkin();
            // init player ball
            if (CurrentGameMode == GameMode.Story)
            {
                // InitSkin has just reset the ball to "PlayerBall_01", so this override must come
                // after it and before InitPlayer. InitPlayer only builds a new ball when none
                // exists, so the Story model appears once OnNormal has destroyed the previous
                // ball.
                glbMgr.dataMgr.CurrentPlayerBall = "PlayerBall_Story";
            }
            glbMgr.InitPlayer();
            // init level
            glbMgr.mainUiScript.levelUI.skinUnlockBg.gameObject.SetActive(false);
            glbMgr.resMgr.ReloadLevel();

            glbMgr.playerGO.SetActive(true);
            glbMgr.playerScript.InitializeGameData();
            // init camera
            glbMgr.camMgr.InitCamera();

            // init player score
            glbMgr.dataMgr.ResetPlayerScore();
            glbMgr.IsCameraFollowing = true;
            glbMgr.IsPlayerInvincible = false;
            
            // Each non-Story mode opens its own banner and counts a successful display; OnNormal
            // closes the banner with the same id.
            if (CurrentGameMode == GameMode.Level)
            {
                lygame.LyAds.openAd("banner", (bool isSuccess) => {
                    if (isSuccess) {
                        lygame.LyAnalytics.eventNum("count_banner");
                    }
                }, null);
                curGameState = GameState.Playing;
            }
            else if (CurrentGameMode == GameMode.Infinite)
            {
                lygame.LyAds.openAd("long_banner", (bool isSuccess) => {
                    if (isSuccess) {
                        lygame.LyAnalytics.eventNum("count_long_banner");
                    }
                }, null);
                curGameState = GameState.Playing;
            }
            else if (CurrentGameMode == GameMode.Story)
            {
                // Story mode starts in CutScene rather than Playing; the cutscene coroutine keeps
                // the player kinematic until the state becomes Playing.
                glbMgr.PlayOpeningCutScene();
                curGameState = GameState.CutScene;
            }

            // Set last so that a restart issued from the pause menu also unfreezes time.
            Time.timeScale = 1f;
        }

        public void OnNormal()
        {
            glbMgr.IsCameraFollowing = false;
            glbMgr.IsPlayerInvincible = false;
            glbMgr.terrMgr.DestroyLevelObjects();
            glbMgr.DisablePlayer();
            if (CurrentGameMode == GameMode.Level) {
                lygame.LyAds.closeAd("banner");
            } else if (CurrentGameMode == GameMode.Infinite) {
                lygame.LyAds.closeAd("long_banner");
            }
            Time.timeScale = 1f;
            curGameState = GameState.Normal;

        }

        public void OnGameEnd()
        {
            // Ending leaves Time.timeScale as it was, unlike the other transitions.
            glbMgr.IsCameraFollowing = false;
            glbMgr.IsPlayerInvincible = false;
            curGameState = GameState.End;
        }

        public void OnGameExit()
        {
            // The SDK's exit dialog reports the player's choice through this callback; nothing
            // happens if the player declines.
            lygame.LyGames.openExitGame(delegate(bool isConfirmExit) { 
                if (isConfirmExit) {
                    // Analytics are sent only when exiting from Pause. Level mode reports a failed
                    // level with its id and score, and Infinite mode reports PlayerIniScore with
                    // PlayerIniTime cast to int.
                    if (curGameState == GameState.Pause) {
                        if (CurrentGameMode == GameMode.Level) {
                            lygame.LyAnalytics.failLevel("level_" + glbMgr.dataMgr.CurrentLevelID, glbMgr.PlayerScore+""); 
                        } else if (CurrentGameMode == GameMode.Infinite) {
                           lygame.LyAnalytics.eventValue("game_score",  new System.Collections.Generic.Dictionary<string,string> () {{"score", glbMgr.PlayerIniScore + ""}}, (int) glbMgr.PlayerIniTime);
                        }
                    }
                    Application.Quit();
                }
            });
        }
    }
}
