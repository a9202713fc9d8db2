namespace EvriDor.Managers
{
    /// <summary>Indexes into SoundManager.sfxClips, in that order.</summary>
    public enum AudioClips
    {
        BigCrush,
        SmallCrush,
        BgMusic
    }
}
