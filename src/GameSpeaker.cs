/*
 * Records microphone audio into a muted AudioSource clip, compresses it with the USpeak compressor
 * and reports it through a callback, and also downloads, decompresses and plays voice clips. Every
 * static entry point first calls CreateSpeaker, which lazily builds one hidden GameObject holding
 * the singleton and its AudioSource, so all calls share that instance's clip, timers and queue.
 * Recording goes StartSpeak, then the Authorization_CO coroutine, then StarRecord_CO sets
 * startRecord; it ends when Update hits speakTime, or through StopSpeak or CancleSpeak. Playback
 * either starts directly through PlaySpeak or is queued by AddPlayList and started from Update,
 * one entry at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

using MoPhoGames.USpeak.Core;

public class GameSpeaker : MonoBehaviour {
	
	/// <summary>
	/// Lazily created by CreateSpeaker; static callers reach fields through it.
	/// </summary>
	private static GameSpeaker instance;

	/// <summary>
	/// Stored by StartSpeak only after authorization succeeds; called with the result, compressed
	/// bytes and elapsed seconds.
	/// </summary>
	private System.Action<SpreakResult, byte[], float> onRecordData;

	private AudioSource audioSource;

	private string currentDeviceName;

	/// <summary>
	/// Maximum recording length in seconds, also passed as the clip length to Microphone.Start;
	/// stays 30 until StartSpeak sets it.
	/// </summary>
	private int speakTime = 30;

	private BandMode bandMode;

	private bool startRecord;

	private float recordTime;

	/// <summary>
	/// Queue of "speakid_time" keys; the head is the entry being played and is removed when its
	/// playback callback fires.
	/// </summary>
	private List<string> playClip = new List<string>();
	
	/// <summary>
	/// Holds the head key already started, so Update starts each head only once instead of every
	/// frame.
	/// </summary>
	private string curplayClip = string.Empty;

	/// <summary>
	/// Sample rate for Microphone.Start, chosen from bandMode: Narrow gives 8000, Wide 24000, and
	/// any other value falls back to 8000.
	/// </summary>
	public int frequency
	{
		get
		{
			switch (bandMode)
			{
			case BandMode.Narrow:
				return 8000;
			case BandMode.Wide:
				return 24000;
			}

			return 8000;
		}
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (startRecord)
		{
			// With speakTime 30, once about 30 seconds of frames have summed, recording stops and
			// the callback gets SpreakTimeout with recordTime slightly at or above 30.
			recordTime += RealTime.deltaTime;
			if (recordTime >= speakTime)
			{
				// StopRecord clears startRecord, so the timeout fires once per recording.
				byte[] bytes = StopRecord();
				if (onRecordData != null)
				{
					onRecordData(SpreakResult.SpreakTimeout, bytes, recordTime);
				}
			}
		}

		// A head that differs from curplayClip has not been started yet; when its callback pops
		// it, the next head differs and starts on a later frame.
		if (playClip.Count > 0 && this.curplayClip != this.playClip[0])
		{
			this.curplayClip = playClip[0];

			// For "abc_12" this yields speakid "abc" and time 12; int.Parse throws if the part
			// after the first underscore is not a number.
			string[] strs = this.curplayClip.Split('_');
			string speakid = strs[0];
			int time = int.Parse(strs[1]);

			this.DownLoadAndPlayVoice(speakid, time, (string s, int s2) => {
				if (this.playClip.Count > 0)
				{
					this.playClip.RemoveAt(0);
				}

				// Resetting only when the queue is empty leaves curplayClip holding the finished
				// key while other entries wait.
				if (this.playClip.Count == 0)
				{
					this.curplayClip = string.Empty;
				}
			});
		}
	}

	//播放语音
	public static void PlaySpeak(string _speakid, int time, Action<string, int> _callBack)
	{
		CreateSpeaker();

		// Empties the queue and plays at once, bypassing Update; the caller's callback runs when
		// playback ends or the download fails.
		instance.playClip.Clear();

		instance.DownLoadAndPlayVoice(_speakid, time, _callBack);
	}

	public static void AddPlayList(string _speakid, int time)
	{
		CreateSpeaker();

		// Same key format that Update splits on '_'; an identical key already queued is not added
		// twice.
		string str = _speakid + "_" + time;
		if (!instance.playClip.Contains(str))
		{
			instance.playClip.Add(str);
		}
	}

	private static GameSpeaker CreateSpeaker()
	{
		if (instance == null)
		{
			GameObject obj = new GameObject("GamerSpeaker");
			instance = obj.AddComponent<GameSpeaker>();
			instance.audioSource = obj.AddComponent<AudioSource>();
			// Codec is set once, on first creation only.
			USpeakAudioClipCompressor.Codec = new RawCodec();
		}

		return instance;
	}

	public static void StartSpeak(int _speakTime, System.Action<SpreakResult, byte[], float> _onRecordData)
	{	
		CreateSpeaker();

		// Authorization runs as a coroutine, so settings are stored and recording starts only
		// after it reports success; on failure the caller gets its result with null bytes and 0.
		Authorization((r, b) =>
		{
			if (b)
			{
				instance.speakTime = _speakTime;
				instance.onRecordData = _onRecordData;            
				instance.StarRecord();
			}
			else
			{
				if (_onRecordData != null)
				{
					_onRecordData(r, null, 0f);
				}                     
			}
		});
	}

	public static void StopSpeak () 
	{
		CreateSpeaker();

		{
			if (!Microphone.IsRecording(null))
			{
				return;
			}
		}

		if (Microphone.devices.Length == 0)
		{
			return;
		}

		bool hasAudioPermission = Application.HasUserAuthorization(UserAuthorization.Microphone);
		if (!hasAudioPermission)
		{
			return;
		}

		// Under one second the callback gets SpreakToShort and the method returns before
		// StopRecord, leaving startRecord and the microphone as they are.
		if (instance.recordTime < 1f)
		{
			if (instance.onRecordData != null)
			{
				instance.onRecordData(SpreakResult.SpreakToShort, null, 0f);
			}

			return;
		}
		        
		byte[] bytes = instance.StopRecord();

		if (instance.onRecordData != null)
		{
			instance.onRecordData(SpreakResult.SpreakSucceed, bytes, instance.recordTime);
		}

        SingletonBehaviour<AudioSourceManager>.Instance.PauseBGME(false);
	}

	public static void CancleSpeak () 
	{
		CreateSpeaker();

		if (Microphone.devices.Length == 0)
		{
			return;
		}

		// Discards the recording without calling onRecordData and destroys the clip right away.
		Microphone.End(null);
		instance.audioSource.Stop();
		instance.startRecord = false;
		instance.recordTime = 0f;
		if (instance.audioSource.clip != null)
		{
			DestroyImmediate (instance.audioSource.clip);
			instance.audioSource.clip = null;			
		}

        SingletonBehaviour<AudioSourceManager>.Instance.PauseBGME(false);
	}

	public static void StartSpeakAndUpLoad(int _speakTime, System.Action<SpreakResult, string, float> _onRecordData)
	{
		CreateSpeaker();

		StartSpeak(_speakTime, (result, bytes, time) => {
			if (_onRecordData != null)
			{
				_onRecordData(result, string.Empty, time);
			}

			if (result == SpreakResult.SpreakSucceed || result == SpreakResult.SpreakTimeout)
			{
				AssetLoader.Instance.UpLoad(bytes, (www, eResult) => {
					if (eResult == AssetLoader.EResult.Success)
					{
                        if (_onRecordData != null)
                        {
                            _onRecordData(SpreakResult.UpLoadSucceed, www.text, time);
                        }
                    }
                    else
                    {
                        if (_onRecordData != null)
                        {
                            _onRecordData(SpreakResult.UpLoadFail, www.text, time);
                        }
                        
                    }
				}, null);
			}
		});
	}

	private static void Authorization(Action<SpreakResult, bool> _callBack)
	{
		// Needs instance to exist; every public caller runs CreateSpeaker first.
		instance.StartCoroutine(instance.Authorization_CO(_callBack));
	}

	private IEnumerator Authorization_CO(Action<SpreakResult, bool> _callBack)
	{
		// Checks run in order: a microphone must exist, the platform permission check must pass,
		// then Unity's user authorization is requested if missing and read again after the request
		// yields.
		if (Microphone.devices.Length == 0)
		{
			if (_callBack != null)
			{
				_callBack(SpreakResult.NoDevice, false);
			}
			yield break;
		}

		if (!PlatformAPI.Instance.CheckAudioRecordPermission())
		{
            if (_callBack != null)
                _callBack(SpreakResult.NoPermission, false);
            yield break;
        }

		// Stores the first device name, while Microphone calls here pass null for the default
		// device.
		currentDeviceName = Microphone.devices[0];

		bool hasAudioPermission = Application.HasUserAuthorization(UserAuthorization.Microphone);

		if (!hasAudioPermission)
		{
			yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);
		}

		if (_callBack != null)
		{
			bool back = Application.HasUserAuthorization(UserAuthorization.Microphone);
			if (back)
			{
				if (_callBack != null)
				{
					_callBack(SpreakResult.None, true);
				}
			}
			else
			{
				if (_callBack != null)
				{
					_callBack(SpreakResult.NoPermission, false);
				}
			}
		}
	}

	private void StarRecord()
	{
		this.StarRecord_CO();
	}

	private byte[] StopRecord()
	{
        // Ends the microphone and clears startRecord before compressing the clip that was filled
        // so far.
        SingletonBehaviour<AudioSourceManager>.Instance.PauseBGME(false);

        Microphone.End(null);
		audioSource.Stop();
		startRecord = false;
		byte[] result = USpeakAudioClipCompressor.CompressAudioClip(audioSource.clip, bandMode, 10f);
		return result;
	}

	private void StarRecord_CO()
	{
		// Destroys the previous recording before a new clip replaces it.
		if (audioSource.clip != null)
		{
			DestroyImmediate(audioSource.clip);
			audioSource.clip = null;
		}

        SingletonBehaviour<AudioSourceManager>.Instance.PauseBGME(true);

		audioSource.Stop();
		audioSource.loop = false;
		// Muted so the clip being recorded into is not heard.
		audioSource.mute = true;
		audioSource.volume = 1f;
		// Non-looping clip of speakTime seconds at frequency; recordTime resets so Update measures
		// from here.
		audioSource.clip = Microphone.Start(null, false, speakTime, frequency);
		startRecord = true;
		recordTime = 0f;		
	}

	private void DownLoadAndPlayVoice(string _voiceName, int _voiceLength, Action<string, int> _callBack)
	{
		// Destroys the current clip before the download starts.
		if (audioSource != null && audioSource.clip != null)
		{
			DestroyImmediate(audioSource.clip);
		}

		AssetLoader.Instance.DownLoadVoice(_voiceName, (www, e) =>
		{
			if (e == AssetLoader.EResult.Success)
			{
                SingletonBehaviour<AudioSourceManager>.Instance.PauseBGME(true);
				AudioClip audioClip = USpeakAudioClipCompressor.DecompressAudioClip(www.bytes, 1, false, this.bandMode, 0.1f);
				audioSource.mute = false;
				audioSource.clip = audioClip;
				audioSource.volume = 1f;
				audioSource.Play();

				// The callback and PauseBGME(false) run when the Timer started with _voiceLength
				// fires, not when the clip actually ends.
				Timer timer = Timer.CreateTimer();
				timer.Start(_voiceLength, () =>
				{
					if (_callBack != null)
					{
						_callBack(_voiceName, _voiceLength);
					}

                    SingletonBehaviour<AudioSourceManager>.Instance.PauseBGME(false);
                });
			}
			else
			{
				// On a failed download the callback still runs immediately, so a queued entry is
				// popped and the queue moves on.
				if (_callBack != null)
				{
					_callBack(_voiceName, _voiceLength);
				}
			}
		}, null);
	}

    
}
