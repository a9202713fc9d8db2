// The start: does the host's part (Unity's scenes, prefabs and frame loop), then loads the logo
// scene and runs frames of 1/60 s until Application.Quit or 10 s of play.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Scenes.Register();
            SceneManager.LoadScene(0);
            Host.Run(10f);
        }
    }
}
