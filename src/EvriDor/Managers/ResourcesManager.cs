using UnityEngine;
using EvriDor.UI;

namespace EvriDor.Managers
{
    /// <summary>
    /// Creates the UI, loads assets from Resources and reloads the level for a new round.
    /// </summary>
    public class ResourcesManager : WSingleton<ResourcesManager>
    {
        public GameObject mainUIGO;
        public GameObject levelUIGO;
        public GameObject winUIGO;
        public GameObject failUIGO;
        public GameObject pauseUIGO;
        public GameObject rankUIGO;
        public GameObject scorePointGO;
        public GameObject levelItemsGO;
        public AudioSource mainBGMusic;

        private ResourcesManager()
        {
        }

        /// <summary>
        /// The win, fail, pause and rank panels sit under the level UI, so closing it closes them.
        /// </summary>
        public void InitializeUI()
        {
            Transform ui = Instantiate(CreateGameObject("GameUI")).transform;
            mainUIGO = ui.Find("MainUI").gameObject;
            levelUIGO = ui.Find("LevelUI").gameObject;
            winUIGO = ui.Find("LevelUI/WinUI").gameObject;
            failUIGO = ui.Find("LevelUI/FailUI").gameObject;
            pauseUIGO = ui.Find("LevelUI/PauseUI").gameObject;
            rankUIGO = ui.Find("LevelUI/RankUI").gameObject;
            scorePointGO = levelUIGO.GetComponent<LevelUI>().scorePoint;
            levelItemsGO = new GameObject("LevelItems");
            mainBGMusic = FindObjectOfType<GameLoader>().GetComponent<AudioSource>();
        }

        /// <summary>
        /// Builds the level of the current mode and level ID, hides the fail panel and shows the
        /// level UI again (off, then on) so that LevelUI.OnEnable refreshes it for the new round.
        /// </summary>
        public void ReloadLevel()
        {
            GlobalManager.Instance.terrMgr.BuildLevel();
            levelItemsGO.SetActive(true);
            failUIGO.SetActive(false);
            levelUIGO.SetActive(false);
            levelUIGO.SetActive(true);
        }

        public Material GetMaterial(string path)
        {
            return Resources.Load<Material>("Materials/" + path);
        }

        public Material GetBallEffMat(string skinName)
        {
            return GetMaterial("BallEff/" + skinName);
        }

        public ParticleSystem CreateParticleSystem(string name)
        {
            return Resources.Load<ParticleSystem>("Particles/" + name);
        }

        public GameObject CreateGameObject(string name)
        {
            return Resources.Load<GameObject>("Prefabs/" + name);
        }

        public Sprite CreateSpriteObj(string name)
        {
            return Resources.Load<Sprite>("Sprites/" + name);
        }

        public Texture CreateTextureObj(string name)
        {
            return Resources.Load<Texture>("Textures/" + name);
        }

        public GameObject CreateBgParticle(string bgName)
        {
            return CreateParticleSystem("bg_" + bgName).gameObject;
        }
    }
}
