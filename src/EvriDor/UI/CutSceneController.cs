/*
 * Plays timed full-screen image sequences while the game controller is in its cut-scene state,
 * then hands control back to play. Each public Play method first switches the controller into the
 * cut-scene state and then starts a coroutine. That coroutine blacks out the background, shows
 * images with waits, clears them and calls OnPlayGame. During that state, Update ends the scene
 * early on a left click, so either the timer or a click finishes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using EvriDor.Managers;

namespace EvriDor.UI
{
    /// <summary>
    /// 过场动画或演示页面控制器
    /// </summary>
    public class CutSceneController : MonoBehaviour
    {
        public Image background;
        public RawImage[] openingCutScenes;
        public RawImage combineCutScene;        // 合体演示页面

        public float durationBetweenScenes_Opening = 2.0f;
        public float endingTime_Opening = 3.0f;
        public float endingTime_CombineScene = 0.9f;

        GlobalManager globalManager;

        private void OnEnable()
        {
            // Cached once on enable; Update dereferences it every frame, so it must be set before
            // the first Update runs.
            if (globalManager == null)
            {
                globalManager = GlobalManager.Instance;
            }
        }

        void Update()
        {
            // 对鼠标左键的保护
            if (globalManager.gameCtrl.CurGameState == GameController.GameState.CutScene)
            {
                // Clicks act only in the CutScene state, so a click during normal play does not
                // call OnPlayGame again.
                if (Input.GetMouseButtonDown(0))
                {
                    // Skipping also ends the combine screen and hides its image.
                    StopOpeningCutScene();
                }
            }
        }

        // 关闭开场动画
        void StopOpeningCutScene()
        {
            // Stopping the coroutines first keeps a pending wait from later re-showing images or
            // calling OnPlayGame a second time.
            StopAllCoroutines();
            DisableOpeningImages();
            combineCutScene.gameObject.SetActive(false);
            globalManager.gameCtrl.OnPlayGame();
        }

        // 关闭过场动画图片
        void DisableOpeningImages()
        {
            for (int i = 0; i < openingCutScenes.Length; i++)
            {
                openingCutScenes[i].gameObject.SetActive(false);
            }
            background.color = Color.clear;
        }

        IEnumerator OpeningCutSceneCoroutine()
        {
            background.color = Color.black;

            // Images are switched on one after another and not hidden inside the loop, so each new
            // one stays on alongside the earlier ones. For example, three images with the defaults
            // appear at 0s, 2s and 4s, and the scene ends at 7s.
            for (int i = 0; i < openingCutScenes.Length; i++)
            {
                openingCutScenes[i].gameObject.SetActive(true);
                if (i < openingCutScenes.Length - 1)
                {
                    yield return new WaitForSeconds(durationBetweenScenes_Opening);
                }
                else
                {
                    yield return new WaitForSeconds(endingTime_Opening);
                }
            }

            DisableOpeningImages();
            globalManager.gameCtrl.OnPlayGame();
        }

        public void PlayOpeningCutScene()
        {
            // The state is set before the coroutine starts so the click check in Update is active
            // from the first frame.
            globalManager.gameCtrl.OnCutScene();
            StartCoroutine(OpeningCutSceneCoroutine());
        }

        /// <summary>
        /// 进入合体等待页面
        /// </summary>
        IEnumerator CombineCutSceneCoroutine()
        {
            background.color = Color.black;
            combineCutScene.gameObject.SetActive(true);

            yield return new WaitForSeconds(endingTime_CombineScene);

            combineCutScene.gameObject.SetActive(false);

            background.color = Color.clear;
            globalManager.gameCtrl.OnPlayGame();
        }

        /// <summary>
        /// 播放合体等待页面
        /// </summary>
        public void PlayCombineCutScene()
        {
            globalManager.gameCtrl.OnCutScene();
            StartCoroutine(CombineCutSceneCoroutine());
        }
    }
}
