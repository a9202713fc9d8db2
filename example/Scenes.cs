// Stands in for Unity's scene and prefab files: builds the two scenes (0: logo, 1: game) and the
// prefabs that the game loads from Resources, wired as the scripts expect.
using System;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Modules;
using EvriDor.PlayerBall;
using EvriDor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// Register must run before the first SceneManager.LoadScene call. The keys "Prefabs/..."
        /// match ResourcesManager.CreateGameObject, which loads "Prefabs/" + name, so
        /// CreateGameObject("GameUI") or CreateGameObject("Floor") reaches the builders below.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene(0, BuildLogoScene);
            Host.RegisterScene(1, BuildGameScene);
            Host.RegisterPrefab("Prefabs/GameUI", Host.Asset(BuildGameUI));
            Host.RegisterPrefab("Prefabs/PlayerBall_01", Host.Asset(() => BuildPlayerBall("PlayerBall_01", "Normal")));
            Host.RegisterPrefab("Prefabs/PlayerBall_Story", Host.Asset(() => BuildPlayerBall("PlayerBall_Story", "Story")));
            Host.RegisterPrefab("Prefabs/Floor", Host.Asset(BuildFloor));
            Host.RegisterPrefab("Prefabs/Floor_Finish", Host.Asset(BuildFinishFloor));
            // Only arcs 60, 90 and 120 get a ground prefab, so every arc in a level's GroundType
            // string must be one of these. TerrainManager loads "ground_" + arc, and
            // Resources.Load gives null for any other name. Each foreach iteration has its own arc
            // variable, so each lambda builds its own arc rather than the last one.
            foreach (int arc in new[] { 60, 90, 120 })
            {
                Host.RegisterPrefab("Prefabs/ground_" + arc, Host.Asset(() => BuildGround(arc)));
            }
            Host.RegisterPrefab("Prefabs/Thorn", Host.Asset(BuildThorn));
            Host.RegisterPrefab("Prefabs/Diamond", Host.Asset(BuildDiamond));
            Host.RegisterPrefab("Prefabs/InvincibleCapsule", Host.Asset(BuildInvincibleCapsule));
            // TerrainManager loads "Fog_" + type from FogPlacement, so fog type 1 is the only type
            // that resolves to a prefab.
            Host.RegisterPrefab("Prefabs/Fog_1", Host.Asset(BuildFog));
        }

        /// <summary>
        /// Passing false to SetParent keeps the new object's local position, rotation and scale as
        /// they are, rather than its world pose. A null parent leaves the object at the scene root.
        /// </summary>
        private static GameObject Go(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// The RectTransform is added in the constructor before T, so the UI component is laid out
        /// as a UI element from the start.
        /// </summary>
        private static T Ui<T>(string name, Transform parent) where T : Component
        {
            return Go(name, parent, typeof(RectTransform)).AddComponent<T>();
        }

        /// <summary>
        /// Resources.Load returns null for a path with no asset, so a mistyped art path shows up
        /// later as an empty field, not here.
        /// </summary>
        private static T Art<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// The tag is set on the object before the collider is added. Callers choose a trigger or a
        /// solid collider through isTrigger.
        /// </summary>
        private static C Collider<C>(GameObject go, string tag, bool isTrigger) where C : Collider
        {
            go.tag = tag;
            C collider = go.AddComponent<C>();
            collider.isTrigger = isTrigger;
            return collider;
        }

        /// <summary>
        /// LogoScene gets the same Animator through logoAni; the 2-second clip length is set on
        /// that Animator first.
        /// </summary>
        public static void BuildLogoScene()
        {
            GameObject logo = Go("Logo", null);
            Animator animator = logo.AddComponent<Animator>();
            animator.clipLength = 2f;
            logo.AddComponent<LogoScene>().logoAni = animator;
        }

        /// <summary>
        /// ResourcesManager.InitializeUI finds the GameLoader with FindObjectOfType and takes its
        /// AudioSource as mainBGMusic, so the music source must sit on the same object as
        /// GameLoader.
        /// </summary>
        public static void BuildGameScene()
        {
            // Woken once set up, as a loaded scene's objects are, so the music plays on awake.
            GameObject loader = Go("GameLoader", null);
            loader.SetActive(false);
            loader.AddComponent<AudioSource>().clip = Art<AudioClip>("Sounds/bgMusic");
            loader.AddComponent<GameLoader>();
            loader.SetActive(true);

            DataSetter setter = Go("DataSetter", null).AddComponent<DataSetter>();
            // Seven sign-in rewards and three revive prizes, in diamonds, are handed to the
            // DataSetter here.
            setter.diamond_SignInRewards = new[] { 5, 10, 15, 20, 25, 30, 50 };
            setter.diamond_RevivePrizes = new[] { 10, 20, 30 };

            GameObject sound = Go("SoundManager", null);
            SoundManager soundManager = sound.AddComponent<SoundManager>();
            soundManager.sfxSource = sound.AddComponent<AudioSource>();
            soundManager.sfxSource.playOnAwake = false;
            soundManager.bgmSource = sound.AddComponent<AudioSource>();
            soundManager.bgmSource.playOnAwake = false;
            // The order must follow the AudioClips enum, whose values index this array: BigCrush
            // 0, SmallCrush 1, BgMusic 2.
            soundManager.sfxClips = new[] { Art<AudioClip>("Sounds/bigCrush"), Art<AudioClip>("Sounds/smallCrush"), Art<AudioClip>("Sounds/bgMusic") };

            GameObject cam = Go("Main Camera", null);
            // The MainCamera tag lets Camera.main find this object. CameraManager.OnSingletonInit
            // records the pose set below, and InitCamera restores it.
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 66.4f, 127f);
            // A yaw of 180 turns the camera from z 127 back toward the origin, and a pitch of 20
            // tilts it down. TerrainManager lays the floors at the origin's x and z, 12 units
            // apart going down.
            cam.transform.rotation = Quaternion.Euler(20f, 180f, 0f);
            cam.AddComponent<Camera>();
            cam.AddComponent<EnableCameraDepthInForward>();
            cam.AddComponent<BgColorSetter>();
            GameObject recycle = Go("RecycleTrigger", cam.transform);
            // As a child of the camera, the trigger moves with it and always stays 60 units ahead
            // along the camera's local z.
            recycle.transform.localPosition = new Vector3(0f, 0f, 60f);
            Collider<BoxCollider>(recycle, "Untagged", true);
            recycle.AddComponent<RecycleTrigger>();
        }

        private static Button Btn(string name, Transform parent)
        {
            return Ui<Button>(name, parent);
        }

        /// <summary>
        /// The child names must match the paths that ResourcesManager.InitializeUI passes to
        /// Transform.Find ("MainUI", "LevelUI", "LevelUI/WinUI", "LevelUI/FailUI",
        /// "LevelUI/PauseUI", "LevelUI/RankUI"). Find returns null for a renamed child, and the
        /// .gameObject that follows then throws.
        /// </summary>
        public static GameObject BuildGameUI()
        {
            Transform root = Go("GameUI", null, typeof(RectTransform)).transform;

            MainUI main = Ui<MainUI>("MainUI", root);
            main.diamondNum = Ui<Text>("DiamondNum", main.transform);
            main.levelBtn = Btn("LevelBtn", main.transform);
            main.infiniteBtn = Btn("InfiniteBtn", main.transform);
            main.storyBtn = Btn("StoryBtn", main.transform);
            main.musicSlider = Ui<Slider>("MusicSlider", main.transform);
            main.soundSlider = Ui<Slider>("SoundSlider", main.transform);
            main.signInUI = Ui<SignInUI>("SignInUI", main.transform);
            main.signInUI.signInBtn = Btn("SignInBtn", main.signInUI.transform);
            // The sign-in panel starts hidden under MainUI, with its button already wired.
            main.signInUI.gameObject.SetActive(false);

            LevelUI level = Ui<LevelUI>("LevelUI", root);
            main.levelUI = level;
            Transform lt = level.transform;
            level.bgImg = Ui<RawImage>("Bg", lt);
            Go("BgParticles", lt, typeof(RectTransform));
            level.levelShow = Go("LevelShow", lt, typeof(RectTransform));
            level.levelTitleBg = Ui<Image>("LevelTitleBg", level.levelShow.transform);
            level.levelTxt = Ui<Text>("LevelTxt", level.levelShow.transform);
            level.sumScore = Ui<Text>("SumScore", lt);
            level.diamondNum = Ui<Text>("DiamondNum", lt);
            level.remainTime = Ui<Text>("RemainTime", lt);
            level.timerTextColor = Color.white;
            level.pauseImg = Ui<Image>("Pause", lt);
            // The pause image gets a Button on its own object, so the image itself is the
            // clickable area.
            level.pauseImg.gameObject.AddComponent<Button>();
            level.indicator = Ui<Slider>("Indicator", lt);
            level.progressBarBg = Ui<Image>("ProgressBarBg", level.indicator.transform);
            level.handleSlideArea = Go("HandleSlideArea", level.indicator.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            // The slide area is given a fixed 40 by 600 size for the handle image placed inside
            // it.
            level.handleSlideArea.sizeDelta = new Vector2(40f, 600f);
            level.sliderHandleImage = Ui<Image>("Handle", level.handleSlideArea);
            level.girlIndicator = Go("GirlIndicator", level.indicator.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            // InitializeUI reads this field as scorePointGO, so it must be set here and not just
            // created as a child.
            level.scorePoint = Go("ScorePoint", lt, typeof(RectTransform));
            level.UICamera = Go("UICamera", lt).transform;
            level.levelTitle_Universal = Art<Sprite>("Sprites/level_title");
            level.progressBar_Universal = Art<Sprite>("Sprites/progress_bar");
            level.sliderHandle_Universal = Art<Sprite>("Sprites/slider_handle");
            level.levelTitle_Story = Art<Sprite>("Sprites/level_title_story");
            level.progressBar_Story = Art<Sprite>("Sprites/progress_bar_story");
            level.sliderHandle_Story = Art<Sprite>("Sprites/slider_handle_story");

            level.revivePanel = Go("RevivePanel", lt, typeof(RectTransform));
            level.prizeOfferText = Ui<Text>("PrizeOfferText", level.revivePanel.transform);
            // The revive buttons are not stored in fields; their clicks go straight to LevelUI's
            // handlers.
            Btn("ConfirmBtn", level.revivePanel.transform).onClick.AddListener(level.OnReviveConfirm);
            Btn("CancelBtn", level.revivePanel.transform).onClick.AddListener(level.OnReviveCancel);
            level.revivePanel.SetActive(false);

            level.skinUnlockBg = Ui<RawImage>("SkinUnlockBg", lt);
            level.skinUnlock = Ui<Image>("SkinUnlock", level.skinUnlockBg.transform);
            level.skinUnlockBg.gameObject.SetActive(false);

            CutSceneController cut = Ui<CutSceneController>("CutScene", lt);
            level.cutSceneCtrl = cut;
            cut.background = Ui<Image>("Background", cut.transform);
            // The cut-scene background starts fully transparent.
            cut.background.color = Color.clear;
            cut.openingCutScenes = new RawImage[3];
            for (int i = 0; i < 3; i++)
            {
                cut.openingCutScenes[i] = Ui<RawImage>("Opening_" + i, cut.transform);
                cut.openingCutScenes[i].gameObject.SetActive(false);
            }
            cut.combineCutScene = Ui<RawImage>("Combine", cut.transform);
            cut.combineCutScene.gameObject.SetActive(false);

            WinUI win = Ui<WinUI>("WinUI", lt);
            win.commentTip = Go("CommentTip", win.transform, typeof(RectTransform));
            win.commentTipCloseBtn = Btn("CloseBtn", win.commentTip.transform);
            win.commentTip.SetActive(false);
            win.gameObject.SetActive(false);

            FailUI fail = Ui<FailUI>("FailUI", lt);
            fail.bgMusic = fail.gameObject.AddComponent<AudioSource>();
            fail.bgMusic.clip = Art<AudioClip>("Sounds/failMusic");
            fail.bgMusic.playOnAwake = false;
            fail.score = Ui<Text>("Score", fail.transform);
            fail.highScoreTxt = Ui<Text>("HighScore", fail.transform);
            fail.closeBtn = Btn("CloseBtn", fail.transform);
            fail.replayBtn = Btn("ReplayBtn", fail.transform);
            fail.shareBtn = Btn("ShareBtn", fail.transform);
            fail.classicEnd = Go("ClassicEnd", fail.transform, typeof(RectTransform));
            InfinFailUI infin = Ui<InfinFailUI>("InfinEnd", fail.transform);
            fail.infinEnd = infin.gameObject;
            // The infinite end panel reuses FailUI's score Text, so both panels write to one
            // label.
            infin.scoreTxt = fail.score;
            infin.iconList = Go("IconList", infin.transform, typeof(RectTransform));
            // The item is built with no parent, so it sits at the scene root as a template and not
            // inside the panel.
            infin.iconItem = BuildIconItem();
            infin.replayBtn = Btn("ReplayBtn", infin.transform);
            infin.shareBtn = Btn("ShareBtn", infin.transform);
            infin.showAllRankBtn = Btn("ShowAllRankBtn", infin.transform);
            fail.gameObject.SetActive(false);

            PauseUI pause = Ui<PauseUI>("PauseUI", lt);
            pause.resumeBtn = Btn("ResumeBtn", pause.transform);
            pause.exitBtn = Btn("ExitBtn", pause.transform);
            pause.gameObject.SetActive(false);

            RankUI rank = Ui<RankUI>("RankUI", lt);
            rank.rankList = Go("RankList", rank.transform, typeof(RectTransform)).transform;
            rank.rankListItem = BuildRankListItem();
            rank.closeBtn = Btn("CloseBtn", rank.transform);
            rank.gameObject.SetActive(false);

            // The level UI, together with every panel under it, starts inactive.
            // ResourcesManager.ReloadLevel later turns it off and on so that LevelUI.OnEnable
            // runs.
            level.gameObject.SetActive(false);
            return root.gameObject;
        }

        private static GameObject BuildIconItem()
        {
            EndIconUI icon = Ui<EndIconUI>("IconItem", null);
            icon.icon = Ui<Image>("Icon", icon.transform);
            icon.username = Ui<Text>("Username", icon.transform);
            icon.score = Ui<Text>("Score", icon.transform);
            icon.rank = Ui<Text>("Rank", icon.transform);
            return icon.gameObject;
        }

        private static RankListItem BuildRankListItem()
        {
            // Like the icon item, this row has no parent. Its Image goes on the row object itself,
            // not on a child.
            RankListItem item = Ui<RankListItem>("RankListItem", null);
            item.boxImage = item.gameObject.AddComponent<Image>();
            item.crownRank = Ui<Image>("Crown", item.transform);
            item.numRank = Ui<Text>("NumRank", item.transform);
            item.avatarFrame = Ui<Image>("AvatarFrame", item.transform);
            item.avatar = Ui<Image>("Avatar", item.avatarFrame.transform);
            item.userName = Ui<Text>("UserName", item.transform);
            item.userScore = Ui<Text>("UserScore", item.transform);
            return item;
        }

        /// <summary>
        /// look chooses the asset paths: "Normal" loads "Materials/PlayerBall/Normal",
        /// "Particles/splash_Normal" and "Particles/bloodBlock_Normal".
        /// </summary>
        public static GameObject BuildPlayerBall(string name, string look)
        {
            GameObject ball = Go(name, null);
            ball.tag = "Player";
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<MeshRenderer>().material = Art<Material>("Materials/PlayerBall/" + look);
            ball.AddComponent<SphereCollider>();
            AudioSource bounce = ball.AddComponent<AudioSource>();
            bounce.clip = Art<AudioClip>("Sounds/bounce");
            bounce.playOnAwake = false;
            PlayerBall player = ball.AddComponent<PlayerBall>();
            player.normalTrailEffect = Go("NormalTrailEffect", ball.transform);
            Go("Trail", player.normalTrailEffect.transform).AddComponent<TrailRenderer>();
            player.comboTrailEffect = Go("ComboTrailEffect", ball.transform);
            player.comboTrailEffect.SetActive(false);
            player.invincibleTrailEffect = Go("InvincibleTrailEffect", ball.transform);
            player.invincibleTrailEffect.SetActive(false);
            // This is the same path as the renderer's material above, so normalMat and the
            // starting material are one asset.
            player.normalMat = Art<Material>("Materials/PlayerBall/" + look);
            player.invincibleMat = Art<Material>("Materials/PlayerBall/Invincible");
            player.ballSplash = Art<ParticleSystem>("Particles/splash_" + look);
            player.ballBloodBlock = Art<ParticleSystem>("Particles/bloodBlock_" + look);

            // The score text and the particles point are created with no parent, so they do not
            // move with the ball.
            GameObject scoreTxt = Go("ScoreTxt", null, typeof(RectTransform));
            scoreTxt.AddComponent<Text>();
            scoreTxt.AddComponent<scoreTxtCtrl>();
            player.scoreTxtObj = scoreTxt;
            player.particalesPoint = Go("ParticlesPoint", null).transform;
            return ball;
        }

        private static GameObject BuildFloor()
        {
            GameObject floor = Go("Floor", null);
            // The plain floor is only a trigger tagged BreakTrigger, with no renderer. The finish
            // floor below is a solid collider with a mesh.
            Collider<BoxCollider>(floor, "BreakTrigger", true);
            floor.AddComponent<FloorCtrl>();
            return floor;
        }

        private static GameObject BuildFinishFloor()
        {
            GameObject finish = Go("Floor_Finish", null);
            Collider<BoxCollider>(finish, "Finish", false);
            finish.AddComponent<MeshRenderer>().material = Art<Material>("Materials/Ground/finish");
            return finish;
        }

        /// <summary>
        /// TerrainManager.BuildFloor calls groundCollider.GetComponent&lt;ChildCollider&gt;(), so
        /// the ChildCollider must share the Model object with the collider.
        /// </summary>
        public static GameObject BuildGround(int arc)
        {
            GameObject root = Go("ground_" + arc, null);
            Ground ground = root.AddComponent<Ground>();
            GameObject model = Go("Model", root.transform);
            ground.modelTransform = model.transform;
            ground.groundRenderer = model.AddComponent<MeshRenderer>();
            ground.groundRenderer.material = Art<Material>("Materials/Ground/ground");
            ground.groundCollider = Collider<BoxCollider>(model, "Ground", false);
            model.AddComponent<ChildCollider>().parentScript = ground;

            GameObject debris = Go("Debris", root.transform);
            // The break animation's clip lasts 1 second.
            debris.AddComponent<Animation>().clip = new AnimationClip { length = 1f };
            for (int i = 0; i < 3; i++)
            {
                Go("Piece_" + i, debris.transform).AddComponent<MeshRenderer>();
            }
            ground.breakAnimation = debris.AddComponent<AnimResetter>();

            for (int i = 0; i < 2; i++)
            {
                // Each ground piece gets two slots, at a third and two thirds of its arc. For
                // example, arc 90 gives yaws 30 and 60, and arc 60 gives 20 and 40. Dividing by 3f
                // keeps the fraction. GetGroundSlotList collects direct children whose names start
                // with "slot", in sibling order, so placement slot indices can only be 0 or 1.
                Go("slot_" + i, root.transform).transform.localRotation = Quaternion.Euler(0f, arc * (i + 1) / 3f, 0f);
            }
            return root;
        }

        /// <summary>
        /// Each prop or obstacle part gets a tagged trigger, and its ChildCollider points back to
        /// the owning script.
        /// </summary>
        private static ChildCollider ChildCollider(GameObject go, ItemObject parent, string tag)
        {
            Collider<BoxCollider>(go, tag, true);
            ChildCollider child = go.AddComponent<ChildCollider>();
            child.parentScript = parent;
            return child;
        }

        private static GameObject BuildThorn()
        {
            GameObject root = Go("Thorn", null);
            Thorn thorn = root.AddComponent<Thorn>();
            // The thorn itself has no collider; only its Death child carries the Obstacle_Death
            // trigger.
            ChildCollider(Go("Death", root.transform), thorn, "Obstacle_Death");
            return root;
        }

        private static GameObject BuildDiamond()
        {
            GameObject root = Go("Diamond", null);
            Diamond diamond = root.AddComponent<Diamond>();
            GameObject gem = Go("Gem", root.transform);
            gem.AddComponent<MeshRenderer>().material = Art<Material>("Materials/Props/diamond");
            ChildCollider(gem, diamond, "Untagged");
            return root;
        }

        private static GameObject BuildInvincibleCapsule()
        {
            GameObject root = Go("InvincibleCapsule", null);
            InvincibleCapsule capsule = root.AddComponent<InvincibleCapsule>();
            GameObject body = Go("Capsule", root.transform);
            capsule.capsuleRenderer = body.AddComponent<MeshRenderer>();
            ChildCollider(body, capsule, "Prop_Invincible");
            // This picks up the BoxCollider that ChildCollider just added to the same body.
            capsule.capsuleCollider = body.GetComponent<Collider>();
            capsule.textBox = Go("Text", root.transform);
            capsule.particle = Go("Particle", root.transform).AddComponent<ParticleSystem>();
            // The capsule's particle effect is set to last 1 second.
            capsule.particle.duration = 1f;
            return root;
        }

        private static GameObject BuildFog()
        {
            GameObject fog = Go("Fog_1", null);
            // The fog is a trigger tagged VFX_Fog with a particle system on the same object.
            Collider<BoxCollider>(fog, "VFX_Fog", true);
            fog.AddComponent<ParticleSystem>();
            return fog;
        }
    }
}
