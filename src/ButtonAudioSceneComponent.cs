using DltFramework;
using UnityEngine;

/// <summary>
/// Button press and release sounds, on an audio source of their own so that they do not cut the voice
/// prompt.
/// </summary>
public class ButtonAudioSceneComponent : SceneComponent
{
    private AudioSource _buttonAudio;

    public override void StartComponent()
    {
        _buttonAudio = gameObject.AddComponent<AudioSource>();
    }

    public override void EndComponent()
    {
    }

    [AddListenerEvent]
    private void PlayButtonPressAudio()
    {
        PlayButtonAudio("ButtonPress");
    }

    [AddListenerEvent]
    private void PlayButtonUnPressAudio()
    {
        PlayButtonAudio("ButtonUnPress");
    }

    private void PlayButtonAudio(string audioName)
    {
        _buttonAudio.clip = Resources.Load<AudioClip>(audioName);
        _buttonAudio.Play();
    }
}
