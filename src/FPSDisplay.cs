/*
 * Shows frames per second in a UI text by smoothing the frame time and refreshing the label every
 * 0.1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour {

    public Text fpsDisplay;

    private float timeLeft;
    private float deltaTime;
    private float updateInterval = 0.1f;

	// Use this for initialization
	void Start ()
    {
        timeLeft = updateInterval;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // This is a moving average that shifts 10% toward the latest unscaled frame time each
        // frame. For example, a 0.02 s average followed by a 0.03 s frame gives 0.021 s.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;

        // The countdown uses scaled time, so at timeScale 0 the label stops refreshing while the
        // average keeps updating.
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            fpsDisplay.text = "FPS: " + fps;
            timeLeft = updateInterval;
        }
	}
}
