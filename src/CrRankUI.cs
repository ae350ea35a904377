/*
 * Fills one row of a scrolling rank list from the RankInfo bound as Data whenever the row's data
 * changes. OnInit stores the row's widgets in mListText in a fixed order, and those positions are
 * the same indexes passed to RankInfo.GetPageInfo, so slot i of the list shows field i of the
 * record. RefreshUI writes some slots as plain text and converts the rest through config tables,
 * language text or GameUtils helpers. The OnIsLocalCrRank delegate decides whether a server tag is
 * shown and must be assigned before the row first refreshes.
 */
using System.Collections.Generic;
using DraviLix;

public class CrRankUI : BetterScrollObject
{
    /// <summary>
    /// Slot numbers in mListText that need conversion rather than plain text; they must match the
    /// Add order in OnInit.
    /// </summary>
    private enum specialtype
    {
        icon = 2,
        guilde = 3,
        career = 4,
        country = 5,
        server = 7
    }

    public IsLocalCrRank OnIsLocalCrRank;

    public UISprite mSprBk;
    public UILabel mLabName;
    public UILabel mLabRank;
    public UILabel mLabGuild;
    public UILabel mLabLevel;
    public UISprite mSprIcon;
    public UISprite mSprCareer;
    public UISprite mSprCountry;
    public UILabel mLabCrown;
    public UILabel mStrServer;
    private bool islocal;

    private List<object> mListText = new List<object>();

    bool isUIlabel(int _index)
    {
        // Slots 0 (name), 1 (level) and 6 (crown) take the page text directly.
        int[] isuilabel = { 0,1,6};
        foreach (var item in isuilabel)
        {
            if (_index == item) return true;
        }
        return false;
    }

    protected override void OnInit()
    {
        // This order fixes the slot indexes used by isUIlabel, specialtype and GetPageInfo;
        // inserting a widget shifts every later field.
        mListText.Add(mLabName);
        mListText.Add(mLabLevel);
        mListText.Add(mSprIcon);
        mListText.Add(mLabGuild);
        mListText.Add(mSprCareer);
        mListText.Add(mSprCountry);
        mListText.Add(mLabCrown);
        mListText.Add(mStrServer);
    }

    private RankInfo nowRankInfo
    {
        get
        {
            if (Data != null)
                return (RankInfo)Data;
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    void RefreshUI()
    {
        islocal = OnIsLocalCrRank();
        RankInfo info = nowRankInfo;
        if (info != null)
        {
            int numindex = (int)info.pageTextNum - 1;
            int count = info.pageCount;
            // CurIndex is zero-based, so the first row shows rank 1.
            mLabRank.text = (CurIndex + 1) + string.Empty;
            Utils.SetActive(this.mSprBk, true);
            // Ranks 1 to 3 each get their own background sprite; every other rank hides the
            // background.
            switch (CurIndex + 1)
            {
                case 1:
                    this.mSprBk.spriteName = "jinqi";
                    break;
                case 2:
                    this.mSprBk.spriteName = "yinqi";
                    break;
                case 3:
                    this.mSprBk.spriteName = "tongqi";
                    break;
                default:
                    Utils.SetActive(this.mSprBk, false);
                    break;
            }
            for (int i = 0; i < mListText.Count; i++)
            {
                if (isUIlabel(i))
                {
                    (mListText[i] as UILabel).text = info.GetPageInfo(i);
                }
                else
                {
                    // A guild field of "0" is replaced by language entry 320.
                    if (i == (int)specialtype.guilde)
                    {
                        (mListText[i] as UILabel).text = (info.GetPageInfo(i) == "0" ? LanguageManager.Instance.GetLanguage(320): info.GetPageInfo(i));
                    }
                    else if (i == (int)specialtype.icon)
                    {
                        // The icon field is a ModelData config id, and the sprite comes from that
                        // entry's icon.
                        ModelData data = LoaderManager.Instance.GetConfigData<ModelData>(int.Parse(info.GetPageInfo(i)));
                        (mListText[i] as UISprite).spriteName = data.icon;
                    }
                    else if (i == (int)specialtype.career)
                    {
                        // The career branch also rewrites slot 1: it reads the level field,
                        // converts it with the career id through GetPartnerShowIntLevel and colors
                        // it by the career's level quality. Slot 1 was already written earlier in
                        // the same loop, so this overrides the plain level text.
                        int lvl = int.Parse(info.GetPageInfo(1));
                        int careerid = int.Parse(info.GetPageInfo(i));

                        CareerData cdata = LoaderManager.Instance.GetConfigData<CareerData>(careerid);
                        (mListText[i] as UISprite).spriteName = cdata.icon;
                        (mListText[1] as UILabel).text = GameUtils.GetPartnerShowIntLevel(careerid, lvl) + string.Empty;
                        (mListText[1] as UILabel).color = GameUtils.GetQualityColor(GameUtils.GetLevelQuality(int.Parse(info.GetPageInfo(i))));
                    }
                    else if (i == (int)specialtype.country)
                    {
                        (mListText[i] as UISprite).spriteName = GameUtils.GetCountryIconById(int.Parse(info.GetPageInfo(i)));
                    }
                    else if (!islocal)
                    {
                        // Only slot 7 reaches here. Cross-server ranks show the server id as
                        // "[S<id>]", e.g. 12 gives "[S12]"; local ranks blank the label.
                        int serverid = int.Parse(info.GetPageInfo(i));
                        (mListText[i] as UILabel).text = "[S" + serverid + "]";
                    }
                    else
                    {
                        (mListText[i] as UILabel).text = string.Empty;
                    }
                }
            }
        }
    }


}
