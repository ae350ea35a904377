/*
 * Wraps each FastChatData config row for chat use. GetFastChatInfoList builds one wrapper per
 * loaded row and returns an empty list when the loader gives null. The properties read straight
 * from the row.
 */
using System.Collections.Generic;

public class FastChatInfo
{
    public FastChatData fastChatData = null;

    public FastChatInfo(FastChatData _data)
    {
        fastChatData = _data;
    }

    public static List<FastChatInfo> GetFastChatInfoList()
    {
        List<FastChatData> allConfigData = LoaderManager.Instance.GetAllConfigData<FastChatData>();
        List<FastChatInfo> fastChatDataList = new List<FastChatInfo>();
        if (allConfigData!=null)
        {
            foreach (var item in allConfigData)
            {
                fastChatDataList.Add(new FastChatInfo(item));
            }
        }
        return fastChatDataList;
    }

    public int Id
    {
        get
        {
            return fastChatData.id;
        }
    }

    public int Type
    {
        get
        {
            return fastChatData.type;
        }
    }

    public int Listid
    {
        get
        {
            return fastChatData.listid;
        }
    }

    public int LanguageId
    {
        get
        {
            return fastChatData.languageid;
        }
    }

    public string Language
    {
        get
        {
            // Rows with language id 0 or below have no text and return null.
            if (fastChatData.languageid > 0)
            {
                return LanguageManager.Instance.GetLanguage(fastChatData.languageid);
            }
            return null;
        }
    }

    public EmojiGifInfo Picture
    {
        get
        {
            // Parses pictureid on every access and builds a new emoji info each time; int.Parse
            // throws if the string is not a number.
            EmojiGifInfo emojiGifInfo = EmojiGifInfo.GetNewEmojiGifInfo(int.Parse(fastChatData.pictureid));
            return emojiGifInfo;
        }
    }
}
