using System;
using System.Globalization;
using UnityEngine;
using DraviLix;

/// <summary>
/// The player's settings. Device settings (language, sound, picture quality, toggles, ...) are
/// kept in PlayerPrefs and read once by InitSetting; the game settings of GameSettingType are
/// bits of the role's gamesetting attribute, which the server keeps. For the *Open/Screen/Push
/// toggles 0 means on.
/// </summary>
public class GameSetting
{
    public static Action<float> soundEffectChange;
    public static Action<float> musicBGMChange;
    public static Action<bool> soundEffectMuteChange;
    public static Action<bool> BGMMuteChange;
    public static Action<int> qualityLevelChange;

    /// <summary>
    /// Picture quality levels 0 (low) to maxQulityLevel (high).
    /// </summary>
    private const int maxQulityLevel = 2;

    private static bool mbInited;
    private static LanguageType mLanguagePackage;
    private static LanguageType mChatChannelLanguageType;
    private static float mBGMVolume;
    private static bool mBGMMute;
    private static float mSoundEffectVolume;
    private static bool mSoundEffectMute;
    private static int mQulityLevel;

    /// <summary>
    /// Loads the stored settings; called once at start, before the first use.
    /// </summary>
    public static void InitSetting()
    {
        if (mbInited)
            return;
        mbInited = true;
        mLanguagePackage = (LanguageType)PlayerPrefs.GetInt("languagePackage", (int)DefaultLanguagePack());
        mChatChannelLanguageType = (LanguageType)PlayerPrefs.GetInt("chatChannelLanguageType", (int)mLanguagePackage);
        mBGMVolume = PlayerPrefs.GetFloat("BGMVolume", 1f);
        mBGMMute = PlayerPrefs.GetInt("BGMMute", 0) != 0;
        mSoundEffectVolume = PlayerPrefs.GetFloat("soundEffectVolume", 1f);
        mSoundEffectMute = PlayerPrefs.GetInt("soundEffectMute", 0) != 0;
        mQulityLevel = PlayerPrefs.GetInt("qulityLevel", maxQulityLevel);
        // Counts the starts of the game: the proclamation opens by itself from the second on.
        SetInt("GameProclamationFristOpen", PlayerPrefs.GetInt("GameProclamationFristOpen", 0) + 1);
    }

    private static void CheckInit()
    {
        if (!mbInited)
            InitSetting();
    }

    private static void SetInt(string _key, int _value)
    {
        PlayerPrefs.SetInt(_key, _value);
        PlayerPrefs.Save();
    }

    private static void SetString(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Applies the stored picture quality once the game data is loaded (a first start keeps the
    /// highest level).
    /// </summary>
    public static void SetInitQulity()
    {
        CheckInit();
        if (qualityLevelChange != null)
            qualityLevelChange(mQulityLevel);
    }

    /// <summary>
    /// The language of the device, English when the game has no such language.
    /// </summary>
    public static LanguageType DefaultLanguagePack()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        string name = culture.Name;
        switch (culture.TwoLetterISOLanguageName)
        {
            case "zh":
                return (name == "zh-TW" || name == "zh-HK" || name == "zh-MO" || name.StartsWith("zh-Hant")) ? LanguageType.ChineseTraditional : LanguageType.Chinese;
            case "ko": return LanguageType.Korean;
            case "th": return LanguageType.Thailand;
            case "es": return LanguageType.Spain;
            case "tr": return LanguageType.Turkey;
            case "pt": return LanguageType.Portugal;
            case "id": return LanguageType.Indonesia;
            case "ru": return LanguageType.Russia;
            case "ar": return LanguageType.Arabic;
            case "vi": return LanguageType.Vietnamese;
            case "de": return LanguageType.German;
            case "fr": return LanguageType.French;
            case "it": return LanguageType.Italian;
            case "ja": return LanguageType.Japanese;
            case "nl": return LanguageType.Dutch;
            case "pl": return LanguageType.Polish;
            default: return LanguageType.English;
        }
    }

    public static LanguageType languagePackage
    {
        get { CheckInit(); return mLanguagePackage; }
        set
        {
            CheckInit();
            mLanguagePackage = value;
            SetInt("languagePackage", (int)value);
        }
    }

    /// <summary>
    /// Language of the language chat channel.
    /// </summary>
    public static LanguageType chatChannelLanguageType
    {
        get { CheckInit(); return mChatChannelLanguageType; }
        set
        {
            CheckInit();
            mChatChannelLanguageType = value;
            SetInt("chatChannelLanguageType", (int)value);
        }
    }

    public static float BGMVolume
    {
        get { CheckInit(); return mBGMVolume; }
        set
        {
            CheckInit();
            if (mBGMVolume != value)
            {
                mBGMVolume = value;
                PlayerPrefs.SetFloat("BGMVolume", value);
                PlayerPrefs.Save();
                if (musicBGMChange != null)
                    musicBGMChange(value);
            }
        }
    }

    public static bool BGMMute
    {
        get { CheckInit(); return mBGMMute; }
        set
        {
            CheckInit();
            if (mBGMMute != value)
            {
                mBGMMute = value;
                SetInt("BGMMute", value ? 1 : 0);
                if (BGMMuteChange != null)
                    BGMMuteChange(value);
            }
        }
    }

    public static float soundEffectVolume
    {
        get { CheckInit(); return mSoundEffectVolume; }
        set
        {
            CheckInit();
            if (mSoundEffectVolume != value)
            {
                mSoundEffectVolume = value;
                PlayerPrefs.SetFloat("soundEffectVolume", value);
                PlayerPrefs.Save();
                if (soundEffectChange != null)
                    soundEffectChange(value);
            }
        }
    }

    public static bool soundEffectMute
    {
        get { CheckInit(); return mSoundEffectMute; }
        set
        {
            CheckInit();
            if (mSoundEffectMute != value)
            {
                mSoundEffectMute = value;
                SetInt("soundEffectMute", value ? 1 : 0);
                if (soundEffectMuteChange != null)
                    soundEffectMuteChange(value);
            }
        }
    }

    public static int qulityLevel
    {
        get { CheckInit(); return mQulityLevel; }
        set
        {
            CheckInit();
            int level = Mathf.Clamp(value, 0, maxQulityLevel);
            if (mQulityLevel != level)
            {
                mQulityLevel = level;
                SetInt("qulityLevel", level);
                if (qualityLevelChange != null)
                    qualityLevelChange(level);
            }
        }
    }

    /// <summary>
    /// Voice volume, as the slider value written as text; empty until first set.
    /// </summary>
    public static string SpeechValue
    {
        get { return PlayerPrefs.GetString("SpeechValue", string.Empty); }
        set { SetString("SpeechValue", value); }
    }

    /// <summary>
    /// Number of other players shown; 0 uses the game's default.
    /// </summary>
    public static int ViewPlayerNum
    {
        get { return PlayerPrefs.GetInt("ViewPlayerNum", 0); }
        set { SetInt("ViewPlayerNum", value); }
    }

    public static int PlayerNumOpen
    {
        get { return PlayerPrefs.GetInt("PlayerNumOpen", 0); }
        set { SetInt("PlayerNumOpen", value); }
    }

    public static int QulityOpen
    {
        get { return PlayerPrefs.GetInt("QulityOpen", 0); }
        set { SetInt("QulityOpen", value); }
    }

    public static int VoiceOpen
    {
        get { return PlayerPrefs.GetInt("VoiceOpen", 0); }
        set { SetInt("VoiceOpen", value); }
    }

    public static int ScreenDark
    {
        get { return PlayerPrefs.GetInt("ScreenDark", 0); }
        set { SetInt("ScreenDark", value); }
    }

    public static int PushNotification
    {
        get { return PlayerPrefs.GetInt("PushNotification", 0); }
        set { SetInt("PushNotification", value); }
    }

    /// <summary>
    /// 1 while a guild activity has started that the player has not looked at yet.
    /// </summary>
    public static int GuildActivityIsLook
    {
        get { return PlayerPrefs.GetInt("GuildActivityIsLook", 0); }
        set { SetInt("GuildActivityIsLook", value); }
    }

    /// <summary>
    /// Sort of the guild member list (GuildInfo.SortType); 0 when never chosen.
    /// </summary>
    public static int GuildMenberListSortType
    {
        get { return PlayerPrefs.GetInt("GuildMenberListSortType", 0); }
        set { SetInt("GuildMenberListSortType", value); }
    }

    /// <summary>
    /// "date_roleid" of the day the experience find-back hint was last seen.
    /// </summary>
    public static string ExpBackFindHint
    {
        get { return PlayerPrefs.GetString("ExpBackFindHint", string.Empty); }
        set { SetString("ExpBackFindHint", value); }
    }

    /// <summary>
    /// "date_days" of the last reminder the day before a holiday.
    /// </summary>
    public static string BeforeHolidayOneDayFlag
    {
        get { return PlayerPrefs.GetString("BeforeHolidayOneDayFlag", string.Empty); }
        set { SetString("BeforeHolidayOneDayFlag", value); }
    }

    /// <summary>
    /// How often the game has been started (counted by InitSetting).
    /// </summary>
    public static int GameProclamationFristOpen
    {
        get { return PlayerPrefs.GetInt("GameProclamationFristOpen", 0); }
    }

    /// <summary>
    /// "date_roleid" of the last time the proclamation was shown.
    /// </summary>
    public static string GameProclamationIsOpen
    {
        get { return PlayerPrefs.GetString("GameProclamationIsOpen", string.Empty); }
        set { SetString("GameProclamationIsOpen", value); }
    }

    public static int GameProclamationOpenHistory
    {
        get { return PlayerPrefs.GetInt("GameProclamationOpenHistory", 0); }
        set { SetInt("GameProclamationOpenHistory", value); }
    }

    /// <summary>
    /// Whether voice messages of a chat channel play by themselves (off until switched on).
    /// </summary>
    public static bool GetAutoVoiceOpen(ChatChannel _channel)
    {
        return PlayerPrefs.GetInt("AutoVoiceOpen_" + (int)_channel, 0) != 0;
    }

    public static void SetAutoVoiceOpen(ChatChannel _channel, bool _open)
    {
        SetInt("AutoVoiceOpen_" + (int)_channel, _open ? 1 : 0);
    }

    /// <summary>
    /// Whether a chat channel is received (on until switched off).
    /// </summary>
    public static bool GetChatChannelOpen(ChatChannel _channel)
    {
        return PlayerPrefs.GetInt("ChatChannelOpen_" + (int)_channel, 1) != 0;
    }

    public static void SetChatChannelOpen(ChatChannel _channel, bool _open)
    {
        SetInt("ChatChannelOpen_" + (int)_channel, _open ? 1 : 0);
    }

    /// <summary>
    /// A game setting: bit _type of the role's gamesetting attribute.
    /// </summary>
    public static bool GetGameSetting(GameSettingType _type)
    {
        int value = MyTeamInfo.Instance.GetTeamAttribute(TeamAttribute.gamesetting);
        return (value & (1 << (int)_type)) != 0;
    }

    /// <summary>
    /// Sets a game setting on the role and returns the new gamesetting attribute value.
    /// </summary>
    public static int SetGameSetting(GameSettingType _type, bool _open)
    {
        int value = MyTeamInfo.Instance.GetTeamAttribute(TeamAttribute.gamesetting);
        if (_open)
            value |= 1 << (int)_type;
        else
            value &= ~(1 << (int)_type);
        MyTeamInfo.Instance.SetTeamAttribute(TeamAttribute.gamesetting, value);
        return value;
    }
}
