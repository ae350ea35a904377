/*
 * Plays short effects as one-shots on a single shared AudioSource created on first use, applying
 * the stored volume and mute each time a clip arrives from LoaderManager.
 */
using UnityEngine;
using System;

/// <summary>
/// 音效播放效控制
/// </summary>
public class AudioSound : AudioBase
{

    AudioSource audioSound;

    public AudioSound(Transform _parent) : base(_parent)
    {

    }

    public override void SetMute(bool _mute)
    {
        base.SetMute(_mute);

        if (audioSound != null)
        {
            audioSound.mute = _mute;
        }
    }

    public override void SetVolume(float _volume)
    {
        base.SetVolume(_volume);

        if (audioSound != null)
        {
            audioSound.volume = _volume;
        }
    }

    public override void Play(string _clipName)
    {
        this.GetAudioClip(_clipName, (clip) =>
        {
            AudioSource tmp = GetValidAudioSound();
            // Volume and mute are set on the shared source for each play, so they follow the
            // latest SetVolume or SetMute even if the source did not exist when those were called.
            tmp.volume = this.volume;
            tmp.mute = this.mute;
            // PlayOneShot lets several effects overlap on the same source without replacing its
            // clip.
            tmp.PlayOneShot(clip);
        });
    }

    public AudioSource GetValidAudioSound()
    {
        if (audioSound == null)
        {
            audioSound = audioGo.AddComponent<AudioSource>();
        }
        return audioSound;
    }

    public override void GetAudioClip(string _name, Action<AudioClip> _complete)
    {
        LoaderManager.Instance.LoadSoundEffect(_name, _complete);
    }


    public override void TurnOff()
    {
        if (audioSound != null)
        {
            audioSound.Stop();
        }
    }
}
