using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GameConfigManager
{
    private static Dictionary<string, string> gameConfigDict;

    //根据key取value
    private static string getConfigByKey(string _key)
    {
        if(gameConfigDict == null || !gameConfigDict.ContainsKey(_key))
        {
            Debug.Log(string.Format("cannot find GameUrl.property at path:{0} key:{1}", Application.streamingAssetsPath + "/gameconfig.property",_key));
            return null;
        }

        return gameConfigDict[_key];
    }

    //初始化config
    public static void SetConfig(string configStr)
    {
        gameConfigDict = ParseConfig(configStr);
    }

    //解析配置文件
    static public Dictionary<string, string> ParseConfig(string configStr)
    {
        Dictionary<string, string> ret = new Dictionary<string, string>();

        StringReader t = new StringReader(configStr);
        ret = new Dictionary<string, string>();
        while(t.Peek() >= 0)
        {
            var line = t.ReadLine();
            line = line.Trim();

            if(line.IndexOf("//") == 0)
            {
                continue;
            }

            int i = line.IndexOf('=');
            if(i != -1)
            {
                string key = line.Substring(0, i).ToLower();
                string value = line.Substring(i + 1);
                Debug.Log(string.Format("{0}:{1}",key,value));
                ret.Add(key, value);
            }
        }
        t.Close();

        return ret;
    }

    public static string getBinaryUrl()
    {
        return getConfigByKey("binary_url");
    }

    public static string getGradeUrl()
    {
        return getConfigByKey("grade_url");
    }

    public static string getMaintainUrl()
	{
		return getConfigByKey ("maintain_url");
	}

	public static string getNoticeUrl()
	{
		var url = getConfigByKey ("notice_url");
#if UNITY_ANDROID
		url += "/Android";
#elif UNITY_IOS
		url += "/iOS";
#endif
		return url;
	}

    public static string getAuthUrl()
    {
        return getConfigByKey("auth_url");
    }

    public static string getResCdnUrl()
    {
        return getConfigByKey("rescdn_url");
    }

    public static string getFacebookUrl()
    {
        return getConfigByKey("facebook_url");
    }

    public static string getChannelName()
    {
        return getConfigByKey("channel_name");
    }

    public static string getTestIP2()
    {
        return getConfigByKey("test_ip2");
    }

    public static string getTestDeviceId()
    {
        return getConfigByKey("test_deviceid");
    }

    public static string getTranslateUrl()
    {
        return getConfigByKey("translate_url");
    }

    public static string getVoiceIP()
    {
        return getConfigByKey("voice_ip");
    }

    public static string getSpecialServerList()
    {
        return getConfigByKey("specialserverlist");
    }

    public static int getLoginMethod()
    {
        string result = getConfigByKey("loginmethod");
        int loginMethod = 0;
        int.TryParse(result, out loginMethod);
        return loginMethod;
    }
}
