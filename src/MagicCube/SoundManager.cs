using MoreMountains.Tools;
using UnityEngine;

namespace MagicCube
{
    /// <summary>
    /// Plays the background music source and one-shot sound effects at SfxVolume.
    /// </summary>
    public class SoundManager : PersistentSingleton<SoundManager>
    {
        public float SfxVolume = 1f;
        public AudioClip gachaSound;
        public AudioClip goldSound;

        private AudioSource _backgroundMusic;
        private AudioSource _sfxSource;

        /// <summary>
        /// Stops the music playing before, if any, and plays the given source instead.
        /// </summary>
        public void PlayBackgroundMusic(AudioSource musicAudioSource)
        {
            if (_backgroundMusic != null)
            {
                _backgroundMusic.Stop();
            }

            _backgroundMusic = musicAudioSource;
            _backgroundMusic.Play();
        }

        public void StopBackgroundMusic()
        {
            if (_backgroundMusic != null)
            {
                _backgroundMusic.Stop();
            }
        }

        /// <summary>
        /// Plays the clip once. Sounds are 2D, so location is not used.
        /// </summary>
        public void PlaySound(AudioClip sfx, Vector3 location, float volume = 1)
        {
            if (_sfxSource == null)
            {
                _sfxSource = gameObject.AddComponent<AudioSource>();
                _sfxSource.playOnAwake = false;
                _sfxSource.spatialBlend = 0.0f;
            }

            _sfxSource.PlayOneShot(sfx, volume * SfxVolume);
        }

        public void playGachaSound()
        {
            PlaySound(gachaSound, Vector3.zero);
        }

        public void playGoldSound()
        {
            PlaySound(goldSound, Vector3.zero);
        }
    }
}
