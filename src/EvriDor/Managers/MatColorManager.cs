using UnityEngine;

namespace EvriDor.Managers
{
    /// <summary>
    /// Picks the top and bottom colours of the gradient background from a small palette.
    /// </summary>
    public class MatColorManager : WSingleton<MatColorManager>
    {
        private static readonly Color[][] palette =
        {
            new[] { new Color(0.98f, 0.77f, 0.55f), new Color(0.93f, 0.42f, 0.47f) },
            new[] { new Color(0.55f, 0.84f, 0.98f), new Color(0.36f, 0.42f, 0.87f) },
            new[] { new Color(0.70f, 0.95f, 0.70f), new Color(0.20f, 0.62f, 0.55f) },
            new[] { new Color(0.93f, 0.70f, 0.95f), new Color(0.52f, 0.33f, 0.78f) }
        };

        public Color BgTopColor { get; private set; }
        public Color BgBottomColor { get; private set; }

        /// <summary> isRandom: a pair at random; otherwise the pair of the current level. </summary>
        public void SetBackgroundColor(bool isRandom)
        {
            int index = isRandom ? Random.Range(0, palette.Length) : DataManager.Instance.CurrentLevelID % palette.Length;
            BgTopColor = palette[index][0];
            BgBottomColor = palette[index][1];
        }
    }
}
