/*
 * Splash scene controller that opens a splash ad, counts an analytics event if the ad opens, and
 * logs a game start. It then waits until the logo animation on layer 0 reaches its end, freezes
 * it, and loads build scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoScene : MonoBehaviour {

    public Animator logoAni;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(ShowLogo());
	}
	
	IEnumerator ShowLogo ()
    {
        lygame.LyAds.openAd("splash",
        (open_result) =>
        {
            if (open_result)
            {
                lygame.LyAnalytics.eventNum("count_splash");
            }
        },
        null);
        lygame.LyAnalytics.startLevel("game_start");

        yield return new WaitUntil(()=>{ return logoAni.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;});

        logoAni.speed = 0;
        SceneManager.LoadScene(1);

    }
}
