/*
 * Plays sound effects and background music on two separate sources, taking clips from an array
 * indexed by the AudioClips value. Effect volume comes from saved settings and
 * "EVENTNAME_SET_SOUND" messages, and SmallCrush raises its pitch as a combo goes on.
 */
using UnityEngine;
using EvriDor.Managers;
using EvriDor.Tools;

namespace EvriDor.Managers
{
    public class SoundManager : WSingleton<SoundManager>, IMsgReceiver
    {

        public AudioClip[] sfxClips;
        public AudioSource sfxSource;
        public AudioSource bgmSource;
        private DataManager dataManager;
        private GlobalManager glbMgr;

        public int pitchLevelAmount = 10;
        private float pitchPerLevel;
        private float basePitch;

        // Use this for initialization
        void Start()
        {
            if (glbMgr == null)
            {
                glbMgr = GlobalManager.Instance;
            }
            if (dataManager == null)
            {
                dataManager = DataManager.Instance;
            }
            if (PlayerPrefs.HasKey("SET_SOUND")) {
                sfxSource.volume = PlayerPrefs.GetFloat("SET_SOUND");
            }
            basePitch = sfxSource.pitch;
            // Spreads the range from the base pitch up to 3 over pitchLevelAmount steps; for
            // example, a base of 1 with 10 levels gives 0.2 per step.
            pitchPerLevel = (3 - sfxSource.pitch) / pitchLevelAmount;
            
           InitEventListener();
        }

         void InitEventListener () {
            MsgDispatcher.RegisterLogicMsg (this, "EVENTNAME_SET_SOUND", SetSoundVolume);
        }

        void SetSoundVolume (params object[] args) {
        // Each argument is unboxed as float, and the last one sets the volume.
        foreach (var volume in args)
            {
                sfxSource.volume = (float)volume;
            }
        }

        public void PlaySfx(AudioClips clipName)
        {
            switch (clipName)
            {
                case AudioClips.BigCrush:
                    if (glbMgr.IsSoundPlay)
                    {
                        // sfxClips must hold a clip at every index an AudioClips value maps to.
                        sfxSource.clip = sfxClips[(int)clipName];
                        sfxSource.Play();
                    }
                    break;
                case AudioClips.SmallCrush:
                    if (glbMgr.IsSoundPlay)
                    {
                        sfxSource.clip = sfxClips[(int)clipName];
                        // A combo count of 0 resets the pitch. Each SmallCrush played while the
                        // count is between 1 and pitchLevelAmount adds one step, so ten such plays
                        // from a base of 1 reach 3. Above that range the pitch is held, and
                        // BigCrush plays at whatever pitch this shared source has reached.
                        if (dataManager.CurrentComboBlockCount == 0)
                        {
                            sfxSource.pitch = basePitch;
                        }
                        else if (dataManager.CurrentComboBlockCount <= pitchLevelAmount)
                        {
                            sfxSource.pitch += pitchPerLevel;
                        }
                        sfxSource.Play();
                    }
                    break;
                case AudioClips.BgMusic:
                    bgmSource.clip = sfxClips[(int)clipName];
					// Background music ignores IsSoundPlay and plays at volume 0.5 on its own
					// source, so effects neither replace its clip nor change its pitch.
					bgmSource.volume = 0.5f;
                    bgmSource.Play();
                    break;

                default:
                    break;
            }
        }
    }
}
