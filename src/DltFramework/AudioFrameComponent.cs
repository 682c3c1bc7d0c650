using UnityEngine;

namespace DltFramework
{
    /// <summary>One effect voice at a time: a new one replaces the one playing.</summary>
    public class AudioFrameComponent : FrameComponent<AudioFrameComponent>
    {
        private AudioSource _effectAudio;

        private void Awake()
        {
            _effectAudio = gameObject.AddComponent<AudioSource>();
        }

        public void PlayEffectAudio(string audioName)
        {
            _effectAudio.Stop();
            _effectAudio.clip = Resources.Load<AudioClip>(audioName);
            _effectAudio.Play();
        }

        public void StopEffectAudio() => _effectAudio.Stop();
    }
}
