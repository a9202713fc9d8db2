/*
 * Shared setup and helpers for the xUnit game tests. Parallel runs are turned off for the assembly
 * because the constructor swaps the process-wide Console.Out and resets static game and SDK state
 * that concurrent tests would share. The helpers reach the game through GlobalManager.Instance and
 * advance frames with Host.Step and Host.Run. They press buttons by hierarchy path and feed the
 * ball's collider into Host.Trigger to pass floors.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EvriDor.Managers;
using EvriDor.UI;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvriDor.Tests
{
    /// <summary>
    /// Each test starts on a fresh scene 1 of the example, with the engine, PlayerPrefs and the
    /// SDK stand-in cleared; what the game prints is kept in Log.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly TextWriter stdout = Console.Out;
        private readonly StringWriter log = new StringWriter();

        protected GameTest()
        {
            Host.Reset();
            lygame.LyGames.ResetAll();
            DataManager.allowAwakenAds = true;
            // Output is redirected before scene 1 loads, so Log also holds what the scene prints
            // while loading. Dispose puts back the writer saved in stdout.
            Console.SetOut(log);
            Scenes.Register();
            SceneManager.LoadScene(1);
            Host.Step();
            Host.Step();
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
        }

        protected string Log
        {
            get { return log.ToString(); }
        }

        protected static GlobalManager G
        {
            get { return GlobalManager.Instance; }
        }

        protected static PlayerBall.PlayerBall Ball
        {
            get { return G.playerScript; }
        }

        protected static Collider BallCollider
        {
            get { return G.playerGO.GetComponent<Collider>(); }
        }

        protected static int Diamonds
        {
            get { return lygame.LyGameRank.getSelfGoods(Tools.Tools.mode_id, 1001, 0); }
        }

        protected static void Frames(float seconds)
        {
            Host.Run(seconds);
        }

        /// <summary> GameLoader's guarded body, from behind the signature check. </summary>
        protected static void Boot()
        {
            GameLoader loader = UnityEngine.Object.FindObjectOfType<GameLoader>();
            // bgMusic is private, so reflection gives it the loader's own AudioSource before Init
            // is called by name with no delay. Three frames then let the boot reach the main menu.
            typeof(GameLoader).GetField("bgMusic", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(loader, loader.GetComponent<AudioSource>());
            loader.Invoke("Init", 0);
            Host.Step();
            Host.Step();
            Host.Step();
        }

        protected static T UI<T>(string path) where T : Component
        {
            // Paths are resolved from the parent of the main UI object, so both MainUI/… and
            // LevelUI/… paths are found from one root.
            Transform root = G.resMgr.mainUIGO.transform.parent;
            return root.Find(path).GetComponent<T>();
        }

        protected static void Click(string path)
        {
            UI<Button>(path).onClick.Invoke();
            // Each click is followed by one frame, so work the handler leaves for the next frame
            // has run before the caller asserts.
            Host.Step();
        }

        /// <summary> Boots, then starts a game in that mode from the main menu. </summary>
        protected static void Play(GameController.GameMode mode)
        {
            Boot();
            // Level maps to LevelBtn and Infinite to InfiniteBtn; any other mode presses StoryBtn.
            Click(mode == GameController.GameMode.Level ? "MainUI/LevelBtn" : mode == GameController.GameMode.Infinite ? "MainUI/InfiniteBtn" : "MainUI/StoryBtn");
            Host.Step();
        }

        protected static Transform[] Floors()
        {
            // Only active direct children of levelItemsGO that carry a FloorCtrl are kept. A
            // passed floor is deactivated and drops out, so the next unpassed floor moves to index
            // 0.
            return G.resMgr.levelItemsGO.transform.Cast<Transform>().Where(t => t.GetComponent<FloorCtrl>() != null && t.gameObject.activeSelf).ToArray();
        }

        protected static Collider GroundOf(Transform floor, int piece = 0)
        {
            return floor.GetChild(piece).GetComponent<Ground>().groundCollider;
        }

        protected static void PassFloor()
        {
            // Passing means the ball's collider touching the first remaining floor's own collider.
            Host.Trigger(BallCollider, Floors()[0].GetComponent<Collider>());
            Host.Step();
        }
    }
}
