using UnityEngine;
using System;

/// <summary>
/// 音频基类
/// </summary>
public class AudioBase
{
    /// <summary>
    /// 基类
    /// </summary>
    /// <param name="_parent">父对象</param>
    public AudioBase(Transform _parent)
    {
        audioGo = new GameObject();
        audioGo.name = this.GetType().ToString();
        Utils.SetTransParent(audioGo, _parent);
    }

    protected GameObject audioGo;
    /// <summary>
    /// Stored so sources created later can take the current mute and volume.
    /// </summary>
    protected bool mute;
    protected float volume = 1f;

    /// <summary>
    /// 设置静音
    /// </summary>
    /// <param name="_mute"></param>
    public virtual void SetMute(bool _mute)
    {
        mute = _mute;
    }

    /// <summary>
    /// Does nothing here; subclasses load and play the clip.
    /// </summary>
    public virtual void Play(string _clipName)
    {

    }

    public virtual void Stop(string _clipName)
    {

    }

    /// <summary>
    /// 设置音量
    /// </summary>
    /// <param name="_volume"></param>
    public virtual void SetVolume(float _volume)
    {
        volume = _volume;
    }

    /// <summary>
    /// 断开音频
    /// </summary>
    public virtual void TurnOff()
    {

    }

    public virtual void GetAudioClip(string _name, Action<AudioClip> _complete)
    {

    }
}
