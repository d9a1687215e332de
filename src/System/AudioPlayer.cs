/*
 * Plays a clip once on its AudioSource at the volume set by the caller.
 */
using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// Проигрыватель звука удара
    /// </summary>
    [AddComponentMenu("IPO N7 and guild Zalreria/System/Audio Player")]
    public class AudioPlayer : MonoBehaviour
    {
        [Tooltip("Источник звука")] public AudioSource audioSource;
        [HideInInspector] public float volume;

        public void AudioPlay(AudioClip clip)
        {
            // The volume is copied on each call, so a changed value applies from the next clip.
            audioSource.volume = volume;
            audioSource.PlayOneShot(clip);
        }
    }
}
