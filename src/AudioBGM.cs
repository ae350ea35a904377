/*
 * Plays one looping background track through an AudioSource created on first use, loading clips
 * through LoaderManager. It remembers a main track to fall back to when the current one is
 * stopped. Volume and mute are kept in the base fields so that a clip which finishes loading later
 * still gets the current settings.
 */
using UnityEngine;
using System;

/// <summary>
/// 背景音乐音效控制
/// </summary>
public class AudioBGM : AudioBase
{
    private AudioSource mAudioMusic;

    /// <summary>
    /// 主背景，结束时重新启动
    /// </summary>
    private string mainBGM;

    /// <summary>
    /// 当前背景
    /// </summary>
    private string curBGM;

    public AudioBGM(Transform _parent) : base(_parent)
    {

    }

    public void SetMainBGM(string _clipName)
    {
        this.mainBGM = _clipName;
    }

    public override void SetMute(bool _mute)
    {
        base.SetMute(_mute);

        if (mAudioMusic != null)
        {
            mAudioMusic.mute = _mute;
        }
    }

    public override void SetVolume(float _volume)
    {
        base.SetVolume(_volume);

        if (mAudioMusic != null)
        {
            mAudioMusic.volume = _volume;
        }
    }

    public override void Play(string _soundName)
    {
        if (mAudioMusic == null)
        {
            mAudioMusic = audioGo.AddComponent<AudioSource>();
            mAudioMusic.loop = true;
        }

        // curBGM is set before the asynchronous load. If Play is called again before the first
        // clip arrives, the earlier clip fails the name check in the callback and is ignored.
        curBGM = _soundName;

        this.GetAudioClip(_soundName, (parameter) =>
        {
            if (parameter.name == curBGM)
            {
                if (mAudioMusic.clip != null)
                {
                    // The previous clip is destroyed, including as an asset, before the new one is
                    // assigned, so each track is released when it is replaced.
                    GameObject.DestroyImmediate(mAudioMusic.clip, true);
                    mAudioMusic.clip = null;
                }
                mAudioMusic.clip = parameter;
                mAudioMusic.volume = volume;
                mAudioMusic.mute = mute;
                mAudioMusic.Play();
            }
        });
    }

    public override void Stop(string _soundName)
    {
        // Only the track currently named as playing can be stopped. If a main track is set it is
        // restarted instead, so stopping the main track itself replays it.
        if (curBGM == _soundName)
        {
            if (!string.IsNullOrEmpty(mainBGM))
            {
                this.Play(mainBGM);
            }
            else if (mAudioMusic != null)
            {
                mAudioMusic.Stop();
            }
        }
    }

    public override void GetAudioClip(string _name, Action<AudioClip> _complete)
    {
        LoaderManager.Instance.LoadBGM(_name, _complete);
    }

    public override void TurnOff()
    {
        // Clearing both names means a later Stop no longer falls back to the main track.
        mainBGM = string.Empty;
        curBGM = string.Empty;

        if (mAudioMusic != null)
        {
            mAudioMusic.Stop();
            GameObject.DestroyImmediate(mAudioMusic.clip, true);
            mAudioMusic.clip = null;
        }
    }
}
