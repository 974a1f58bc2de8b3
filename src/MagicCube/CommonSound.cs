/*
 * Plays the four UI sounds through SoundManager at the world origin, one method per clip, so both
 * CommonSound and SoundManager must exist when a sound is played. In the panels of this program,
 * confirm buttons call PlayUIClickSound and close or cancel buttons call PlayUIBackSound.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MagicCube
{
    /// <summary>
    /// The UI sounds, each its own clip, played through SoundManager.
    /// </summary>
    public class CommonSound : PersistentSingleton<CommonSound>
    {
        public AudioClip uiClickSound;
        public AudioClip uiBackSound;
        public AudioClip uiGachaSound;
        public AudioClip uiRewardSound;

        public void PlayUIClickSound()
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(uiClickSound, Vector3.zero);
        }

        public void PlayUIBackSound()
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(uiBackSound, Vector3.zero);
        }

        public void PlayUIGachaSound()
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(uiGachaSound, Vector3.zero);
        }

        public void PlayUIRewardSound()
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(uiRewardSound, Vector3.zero);
        }
    }
}
