/*
 * Plays a shared click sound on the input controller's Submit and Cancel events while the
 * component is enabled, and switches all audio on or off through the global AudioListener volume.
 */
using System;
using UnityEngine;

namespace Sydenor.UI.Sys.Sounds
{
    public class SoundsController : MonoBehaviour
    {
        /// <summary>
        /// Loaded from Resources on the first click, then reused by every instance.
        /// </summary>
        private static readonly Lazy<AudioClip> ClickClip = new (() => Resources.Load<AudioClip>("Sounds/multimedia_click"));

        private AudioSource audioSource;
        private bool soundsEnabled;

        public bool SoundsEnabled
        {
            get => soundsEnabled;
            set => SetSoundsEnabled(value);
        }

        private void Awake()
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.volume = 0.5f;
            audioSource.playOnAwake = false;
            // Starts muted: AudioListener.volume is set to 0 for the whole application, not only
            // for this source, until SoundsEnabled is set to true.
            SetSoundsEnabled(false);
        }

        private void OnEnable()
        {
            InputController.Instance.Submit += PlayClick;
            InputController.Instance.Cancel += PlayClick;
        }
        
        private void OnDisable()
        {
            InputController.Instance.Submit -= PlayClick;
            InputController.Instance.Cancel -= PlayClick;
        }

        public void PlayClick()
        {
            audioSource.clip = ClickClip.Value;
            audioSource.Play();
        }
        
        private void SetSoundsEnabled(bool enabled)
        {
            soundsEnabled = enabled;
            AudioListener.volume = enabled ? 1f : 0f;
        }
    }
}
