/*
 * Boots the game from a scene object once the app signature check passes. It initialises the SDK,
 * shows the splash ad, builds the UI, puts GameController into Normal, loads rank data and the
 * skin, and keeps this object alive across scene loads. It also owns the background music source,
 * restoring its saved volume and following "EVENTNAME_SET_BGM" messages.
 */
using UnityEngine;
using System.Collections;
using EvriDor.Tools;

namespace EvriDor.Managers {
    public class GameLoader : MonoBehaviour, IMsgReceiver, IMsgSender {
        private GlobalManager glbMgr;
        private AudioSource bgMusic;

		void Start() {
            // On a failed check only a toast is shown, so bgMusic stays unset and no manager is
            // initialised.
            if (lygame.LyGames.checkSignature()) {
    			bgMusic = gameObject.GetComponent<AudioSource>();
    			Init();
            } else {
                lygame.LyGames.showToast("签名无效");
            }
		}

		void Init() {
            lygame.SdkLoader.init();
            lygame.LyAds.openAd("splash", (bool isSuccess) => {
                if (isSuccess) {
                    lygame.LyAnalytics.eventNum("count_splash");
                }
            }, null);
            lygame.LyAnalytics.startLevel("game_start");
			// Assigned before InitRank, whose callback uses glbMgr.
			glbMgr = GlobalManager.Instance;
			glbMgr.resMgr.InitializeUI();
			glbMgr.gameCtrl.OnNormal();
            InitRank();
			glbMgr.InitSkin();
        lygame.LyGames.setOnAwakenListener(() => {
            // When allowAwakenAds is false, one awaken ad is skipped and the flag is set back to
            // true, so the next awaken shows an ad.
            if (DataManager.allowAwakenAds) {
              lygame.LyAds.openAd("awaken", (bool isSuccess) => {
                      if (isSuccess) {
                          lygame.LyAnalytics.eventNum("count_awaken");
                      }
                  }, null);
            } else {
              DataManager.allowAwakenAds = true;
            }
        });
			Application.targetFrameRate = 60;
			InitEventListener();
			ReloadData();
			Debug.Log("Current Resolution: " + Screen.currentResolution);
			DontDestroyOnLoad(gameObject);
		}

		void InitRank() {
			// default
            lygame.GameUserInfo userInfo = new lygame.GameUserInfo();
            // Random.Range with int bounds excludes the upper bound, so the suffix runs from 1000
            // to 9998.
            userInfo.user_name = "游客" + Random.Range(1000, 9999);
            userInfo.sex = 0;
            userInfo.head_id = "0";
            lygame.LyGameRank.setDefaultUserInfo(Tools.Tools.mode_id, userInfo);
            lygame.LyGameRank.setDefaultGoodsNum(Tools.Tools.mode_id, 1001, 50);//每日免费领取50钻石
			lygame.LyGameRank.updateRankInfo(Tools.Tools.mode_id, "week", delegate(int retcode) {
				Debug.Log("UpdateRankInfo retCode: " + retcode);
				if (retcode == 0) {
				} else { // failed
					// A non-zero return code retries after 60 seconds by calling InitRank again,
					// which builds a new default user with a new random name. The diamond count
					// below is refreshed whatever the result.
					StartCoroutine(UpdateRankInfoDelay());
				}
				glbMgr.SetMainUIDiamondNum();
			});
		}

		IEnumerator UpdateRankInfoDelay() {
			yield return new WaitForSeconds(60);
			InitRank();
		}

		void ReloadData() {
			if (PlayerPrefs.HasKey("SET_MUSIC")) {
				bgMusic.volume = PlayerPrefs.GetFloat("SET_MUSIC");
			}
		}

		void InitEventListener() {
			MsgDispatcher.RegisterLogicMsg(this, "EVENTNAME_SET_BGM", SetBGVolume);
		}

		void SetBGVolume(params object[] args) {
			// Each argument is unboxed as float, so the last one wins and a boxed value of another
			// type throws.
			foreach (var volume in args) {
				bgMusic.volume = (float)volume;
			}
		}
	}
}
