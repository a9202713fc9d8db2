/*
 * Writes a top and bottom gradient colour into the "_TopColor" and "_BottomColor" shader
 * properties of several renderers' materials. SetColors takes caller-given colours for the
 * RawImage. SetMatColors and SetImageMatColors instead call SetBackgroundColor(true) on the shared
 * MatColorManager singleton, then read its BgTopColor and BgBottomColor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvriDor.Modules
{
    public class GradientBgController : MonoBehaviour 
    {
        public RawImage bgImage;

        public Material bgMaterial;

        public CanvasRenderer cRenderer;

        public SpriteRenderer sRenderer;

        public MeshRenderer mRenderer;

        public Image image;

        public void SetColors(Color top, Color bottom)
        {
            bgImage.material.SetColor("_TopColor", top);
            bgImage.material.SetColor("_BottomColor", bottom);
            Debug.Log("Current bg colors: Top: " + top + " Bottom: " + bottom);
        }

        private void SetMatColor(Color top, Color bottom)
        {
            // Reading Renderer.material gives this renderer its own material instance, so other
            // objects using the same shared material keep their colours.
            mRenderer.material.SetColor("_TopColor", top);
            mRenderer.material.SetColor("_BottomColor", bottom);
        }

        public void SetMatColors()
        {
            WSingleton<Managers.MatColorManager>.Instance.SetBackgroundColor(true);
            SetMatColor(WSingleton<Managers.MatColorManager>.Instance.BgTopColor, WSingleton<Managers.MatColorManager>.Instance.BgBottomColor);
        }

        public void SetImageMatColors()
        {
            WSingleton<Managers.MatColorManager>.Instance.SetBackgroundColor(true);
            sRenderer.material.SetColor("_TopColor", WSingleton<Managers.MatColorManager>.Instance.BgTopColor);
            sRenderer.material.SetColor("_BottomColor", WSingleton<Managers.MatColorManager>.Instance.BgBottomColor);
            // The Image is assigned the sprite renderer's material object, so both show the same
            // gradient.
            image.material = sRenderer.material;
        }
    }
}
