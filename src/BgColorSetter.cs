/*
 * Sets the scene's ambient lighting once at start by writing Unity's global RenderSettings from
 * inspector fields. The ambientMode number picks the style: 1 gives flat ambient at the set
 * intensity, and 2 gives trilight using the sky, equator and ground colors.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BgColorSetter : MonoBehaviour {

    public int ambientMode = 1;
    public float ambientIntensity = 1.0f;
    public Color ambientSkyColor = new Color32(255, 255, 255, 255);
    public Color ambientEquatorColor = new Color32(181, 181, 181, 255);
    public Color ambientGroundColor = new Color32(127, 127, 127, 255);
    // Use this for initialization
    void Start ()
    {
        SetAmbient();

        // Logs 5, since 5 divided by 11 leaves 5.
        Debug.Log("5 % 11 = " + 5 % 11);
	}

    private void SetAmbient()
    {
        // Any value other than 1 or 2 changes nothing, so the scene keeps its own lighting
        // settings.
        if (ambientMode == 1)
        {
            RenderSettings.ambientMode = AmbientMode.Flat;
            RenderSettings.ambientIntensity = ambientIntensity;
        }
        else if (ambientMode == 2)
        {
            RenderSettings.ambientMode = AmbientMode.Trilight;
            RenderSettings.ambientIntensity = ambientIntensity;
            // The three colors are written only in trilight mode, and flat mode leaves the stored
            // colors as they were.
            RenderSettings.ambientSkyColor = ambientSkyColor;
            RenderSettings.ambientEquatorColor = ambientEquatorColor;
            RenderSettings.ambientGroundColor = ambientGroundColor;
        }
    }
	
}
