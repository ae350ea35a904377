/*
 * Owns one handler per audio layer, a looping background track and overlapping sound effects, and
 * routes play, stop, volume and mute requests to them. OnInit builds both handlers with the volume
 * and mute read from GameSetting and subscribes to GameSetting change events, so each layer then
 * follows its own setting. The public SetVolume and SetMute push one value to every layer.
 * Config-driven plays look up SoundData by id and either switch the background track or play an
 * effect, with effects throttled by a frame gap.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 音效的层级
/// </summary>
public enum AudioLayer
{
    BGM = 0,//背景
    Sound,//音效
}

/// <summary>
/// 音频管理（包括背景音乐和音效）
/// </summary>
public class AudioSourceManager : SingletonBehaviour<AudioSourceManager>
{
    //保存各个音效
    Dictionary<AudioLayer, AudioBase> audioDic = new Dictionary<AudioLayer, AudioBase>();

    //用于检测同一帧
    long mLastSoundFrame = 0;

    protected override void OnInit()
    {
        GameSetting.soundEffectChange += this.SoundEffectChange;
        GameSetting.musicBGMChange += this.BGMEffectChange;
        GameSetting.soundEffectMuteChange += this.SoundEffectMuteChange;
        GameSetting.BGMMuteChange += this.BGMEffectMuteChange;


        // Each handler creates its own child GameObject under this transform, so both layers exist
        // before any play call.
        audioDic[AudioLayer.BGM] = new AudioBGM(transform);
        audioDic[AudioLayer.BGM].SetVolume(GameSetting.BGMVolume);
        audioDic[AudioLayer.BGM].SetMute(GameSetting.BGMMute);

        audioDic[AudioLayer.Sound] = new AudioSound(transform);
        audioDic[AudioLayer.Sound].SetVolume(GameSetting.soundEffectVolume);
        audioDic[AudioLayer.Sound].SetMute(GameSetting.soundEffectMute);
    }

    /// <summary>
    /// 设置静音
    /// </summary>
    public void SetMute(bool _mute)
    {
        // Changes both layers together, unlike the GameSetting handlers below, which each touch
        // one layer.
        var it = audioDic.GetEnumerator();
        while (it.MoveNext())
        {
            it.Current.Value.SetMute(_mute);
        }
    }

    /// <summary>
    /// 设置音量
    /// </summary>
    public void SetVolume(float _volume)
    {
        var it = audioDic.GetEnumerator();

        while (it.MoveNext())
        {
            it.Current.Value.SetVolume(_volume);
        }
    }

    /// <summary>
    /// 结束播放音效
    /// </summary>
    /// <param name="_clipName"></param>
    public void Stop(AudioLayer audioLayer, string _clipName)
    {
        // Stop is routed through AudioBGM, whose Stop restarts the main track when the stopped one
        // is current.
        var musicMgr = audioDic[audioLayer] as AudioBGM;
        musicMgr.Stop(_clipName);
    }

    /// <summary>
    /// 断开音效
    /// </summary>
    public void TurnOff()
    {
        var it = audioDic.GetEnumerator();
        while (it.MoveNext())
        {
            it.Current.Value.TurnOff();
        }
    }

    /// <summary>
    /// 播放Config表中的声音
    /// </summary>
    /// <param name="_id"></param>
    void Play(int _id)
    {
        SoundData soundData = LoaderManager.Instance.GetConfigData<SoundData>(_id);
        if (soundData == null)
        {
            Debug.LogError("can not find the sound = " + _id);
            return;
        }


        // soundData.music chooses the layer. Music replaces the current background track; anything
        // else is an effect subject to the frame gap.
        if (soundData.music)
        {
            //检测音乐
            var musicMgr = audioDic[AudioLayer.BGM] as AudioBGM;
            if (musicMgr != null)
            {
                musicMgr.Play(soundData.name);
            }
        }
        else
        {
            //检测是否大于指定播放间隔
            if (MainGame.Instance.gameFrame - mLastSoundFrame < soundData.spaceFrame)
            {
                // One frame stamp is shared by all effects. With the last effect at frame 100 and
                // spaceFrame 5, a request at frame 103 is dropped (gap 3), while one at frame 105
                // plays and moves the stamp to 105.
                return;
            }
            //检测音效
            var soundMgr = audioDic[AudioLayer.Sound] as AudioSound;
            if (soundMgr != null)
            {
                soundMgr.Play(soundData.name);
            }
            // The stamp moves even when the cast fails and nothing plays.
            mLastSoundFrame = MainGame.Instance.gameFrame;
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="_clipName"></param>
    void Play(AudioLayer _layer, string _clipName)
    {
        switch (_layer)
        {
            case AudioLayer.Sound:
                var soundMgr = audioDic[AudioLayer.Sound] as AudioSound;
                if (soundMgr != null)
                {
                    soundMgr.Play(_clipName);
                }
                break;
            case AudioLayer.BGM:
                var musicMgr = audioDic[AudioLayer.BGM] as AudioBGM;
                if (musicMgr != null)
                {
                    musicMgr.Play(_clipName);
                }
                break;
        }
    }


    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="_id"></param>
    public void PlayMusic(int _id)
    {
        Play(_id);
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="_clipName"></param>
    public void PlaySound(string _clipName)
    {
        Play(AudioLayer.Sound, _clipName);
    }

    /// <summary>
    /// 播放背景
    /// </summary>
    /// <param name="_clipName"></param>
    /// <param name="_mainAudio">主背景</param>
    public void PlayBGM(string _clipName, bool _mainAudio = false)
    {
        // An empty name is ignored, so it can never become the main track.
        if (string.IsNullOrEmpty(_clipName))
        {
            return;
        }

        // The track starts playing before it is made the main track, so a later StopBGM with this
        // same name restarts it rather than silencing it.
        Play(AudioLayer.BGM, _clipName);

        if (_mainAudio)
        {
            var musicMgr = audioDic[AudioLayer.BGM] as AudioBGM;
            if (musicMgr != null)
            {
                musicMgr.SetMainBGM(_clipName);
            }
        }
    }

    /// <summary>
    /// 结束背景播放
    /// </summary>
    /// <param name="_clipName"></param>
    public void StopBGM(string _clipName)
    {
        Stop(AudioLayer.BGM, _clipName);
    }


    /// <summary>
    /// 设置音乐音效等级变化
    /// </summary>
    /// <param name="_volume"></param>
    private void SoundEffectChange(float _volume)
    {
        audioDic[AudioLayer.Sound].SetVolume(_volume);
    }


    /// <summary>
    /// 设置背景音乐音效等级变化
    /// </summary>
    /// <param name="_volume"></param>
    private void BGMEffectChange(float _volume)
    {
        audioDic[AudioLayer.BGM].SetVolume(_volume);
    }

    /// <summary>
    /// 设置音乐音效开关
    /// </summary>
    /// <param name="_mute"></param>
    private void SoundEffectMuteChange(bool _mute)
    {
        audioDic[AudioLayer.Sound].SetMute(_mute);
    }


    /// <summary>
    /// 设置背景音乐音效开关
    /// </summary>
    /// <param name="_mute"></param>
    private void BGMEffectMuteChange(bool _mute)
    {
        audioDic[AudioLayer.BGM].SetMute(_mute);
    }





    /// <summary>
    /// 暂停音乐声音
    /// </summary>
    /// <param name="_Pause"></param>
    public void PauseBGME(bool _Pause)
    {
        // Pausing only sets the volume to 0 while the track keeps playing. Resuming restores the
        // GameSetting value, not one set through SetVolume.
        audioDic[AudioLayer.BGM].SetVolume(_Pause ? 0f : GameSetting.BGMVolume);
    }
}
