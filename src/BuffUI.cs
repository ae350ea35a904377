/*
 * Fills one row of a buff list for a single BuffType: icon, name, description, a value line and an
 * optional wuxing display. The data comes from the RoleBuffData config entry whose id is the
 * enum's integer value, and from live team data. The owner sets Buff, calls SetBuff, then reads
 * height to lay the rows out, so height only has meaning after SetBuff. Two types keep changing
 * after SetBuff: card rewrites its value line every frame as a countdown, and pettame counts down
 * times that are copied into petTameTime whenever MyTeamInfo raises actionTamePartnerChange.
 * Clicks on the button, background and info button are passed on through the three action fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class BuffUI : MonoBehaviour
{
    /// <summary>
    /// The owning window sets these, and each click handler invokes its action only when it is
    /// non-null.
    /// </summary>
    public Action<BuffType> actionClickBtn;
    public Action actionClickBk;
    public Action actionClickInfoBtn;

    public Transform line;
    public Transform mTrBtn;
    public Transform mTrData;
    public UILabel mLabName;
    public UILabel mLabDes;
    public UISprite mSprIcon;
    public UILabel mLabValue;
    public UIGrid mGrid;
    public WuxingBehaviour mWuxingBh;
    public Transform mTrWuxing;
    public Transform mTrLab;
    public Transform mTrInfoBtn;
    public UISprite mSprBk;

    /// <summary>
    /// Height of the row without its variable content, measured once in Awake from the prefab
    /// layout; mHeight adds the current label sizes on top of it.
    /// </summary>
    private float mInitHeight;
    private BuffType mBuffType;
    private float mHeight;
    /// <summary>
    /// Remaining tame time in seconds for each tame partner, in the order GetTamePartnerInfo
    /// returns them; Update reduces every entry by the frame time.
    /// </summary>
    private List<float> petTameTime = new List<float>();

    private RoleBuffData mBuffData;

    void Awake()
    {
        // From the background height this subtracts two description lines (twice the font size
        // plus line spacing), the value label and one grid cell. For example, a background 200
        // high with font size 20, spacingY 4, value height 24 and cell height 40 gives 200 - 40 -
        // 4 - 24 - 40 = 92.
        mInitHeight = mSprBk.height - 2 * mLabDes.fontSize  - mLabDes.spacingY - mLabValue.height - mGrid.cellHeight;
    }

    public BuffType Buff
    {
        get{ return mBuffType; }
        set{ mBuffType = value; }
    }

    public void SetBuff()
    {
        Utils.SetActive(mTrInfoBtn, false);
        // The old subscription is dropped before a new one is added, so calling SetBuff again on a
        // pettame row does not register OnAttributeChange twice.
        OnClearRegisterEvent();
        if (mBuffType == BuffType.pettame)
        {
            MyTeamInfo.Instance.actionTamePartnerChange += OnAttributeChange;
        }
        // The action button is hidden for worldlevel and pettame rows, so OnClickBtn can only be
        // reached from the other types.
        Utils.SetActive(mTrBtn, Buff != BuffType.worldlevel && Buff != BuffType.pettame);
        RoleBuffData buffData = LoaderManager.Instance.GetConfigData<RoleBuffData>((int)mBuffType);
        // Without a config entry the row keeps its previous labels, and mHeight is not recomputed.
        if (buffData == null)
        {
            return;
        }
        mBuffData = buffData;
        PartnerInfo masterInfo = MyTeamInfo.Instance.masterPartner;

        // Card rows set their icon below because it depends on the equipped card, not on
        // buffData.icon. A worldlevel icon turns grey while the team lacks that team buff.
        if (buffData.icon != null && mBuffType != BuffType.card)
        {
            if (mBuffType == BuffType.worldlevel)
            {
                mSprIcon.SetGrey(!MyTeamInfo.Instance.HasTeamBuff(TeamBuff.worldlevel));
            }
            else
            {
                mSprIcon.SetGrey(false);
            }
            mSprIcon.SetAtlasAndSpriteName(buffData.atlas, buffData.icon);
        }

        if (mBuffType == BuffType.card)
        {
            // A petCard of 0 takes this branch: the config icon is shown in grey with the fallback
            // texts, and both the value label and the wuxing display are hidden.
            if (MyTeamInfo.Instance.petCard == 0)
            {
                mSprIcon.SetAtlasAndSpriteName(buffData.atlas, buffData.icon);
                mSprIcon.SetGrey(true);
                mLabName.text = LanguageManager.Instance.GetLanguage(9841);
                Utils.SetActive(mTrWuxing, false);
                mLabDes.text = LanguageManager.Instance.GetLanguage(9842);
                Utils.SetActive(mLabValue, false);
            }
            else
            {
                MasterWuXingData masterWuxingData =
                    LoaderManager.Instance.GetConfigData<MasterWuXingData>(MyTeamInfo.Instance.petCard);
                mLabName.text = LanguageManager.Instance.GetLanguage(buffData.name,
                    LanguageManager.Instance.GetLanguage(masterWuxingData.name));
                mSprIcon.SetAtlasAndSpriteName(buffData.atlas, masterWuxingData.icon);
                mSprIcon.SetGrey(false);
                // Builds the text from the card's positive attributes, joined by " ;  ". Entries
                // that are zero or negative are skipped, and count records how many were written.
                var winAttrSet = GameUtils.GetWinAttributeSet(masterWuxingData.attributeid);
                string str = string.Empty;
                int count = 0;
                if (winAttrSet != null)
                {
                    foreach (KeyValuePair<WinAttributeType, int> pair in winAttrSet)
                    {
                        if (pair.Value > 0)
                        {
                            if (count > 0)
                            {
                                str += " ;  ";
                            }
                            // Rate values are stored in tenths of a percent,
                            // so 125 is shown as "+ 12%". Integer division drops the remainder.
                            if (pair.Key >= WinAttributeType.bisha && pair.Key <= WinAttributeType.shanbirata)
                            {
                                str += LanguageManager.Instance.GetAttribueName(pair.Key) + " + " + (pair.Value / 10) + "%";
                            }
                            else
                            {
                                str += LanguageManager.Instance.GetAttribueName(pair.Key) + " + " + pair.Value;
                            }

                            count++;
                        }
                    }
                }
                WuXingData wuXingData = LoaderManager.Instance.GetConfigData<WuXingData>(masterWuxingData.wuxingID);
                mWuxingBh.SetPartnerWuxingId(masterWuxingData.wuxingID);
                // The wuxing display is shown only if the comma list wuxingShow has at least one
                // non-zero entry; for "0,3,0", sumValue is 1.
                var arrValue = Utils.GetIntListByComma(wuXingData.wuxingShow);
                int sumValue = 0;
                for (int i = 0; i < arrValue.Count; i++)
                {
                    if (arrValue[i] != 0)
                    {
                        sumValue++;
                    }
                }
                Utils.SetActive(mTrWuxing, sumValue > 0);

                // With no positive attribute, the fallback description is used instead of a format
                // filled with an empty string.
                if (count == 0)
                {
                    mLabDes.text = LanguageManager.Instance.GetLanguage(9842);
                }
                else
                {
                    mLabDes.text = LanguageManager.Instance.GetLanguage(buffData.noteId, str);
                }

                Utils.SetActive(mLabValue,true);
                // Only card ids up to 4 get a fixed value text here. For higher ids, Update writes
                // a countdown into the same label every frame.
                if (MyTeamInfo.Instance.petCard <= 4)
                {
                    mLabValue.text = LanguageManager.Instance.GetLanguage(buffData.numberId, LanguageManager.Instance.GetLanguage(239));
                }
            }
            
        }
        else if (mBuffType == BuffType.pettame)
        {
            Utils.SetActive(mTrWuxing, false);
            var lst = MyTeamInfo.Instance.GetTamePartnerInfo();
            // Name and description are the same whether or not any partner is tamed; the
            // difference is that a PetTameRefreshReq is sent to the server for each tamed partner.
            if (lst.Count == 0)
            {
                mLabName.text = LanguageManager.Instance.GetLanguage(buffData.name);
                mLabDes.text = LanguageManager.Instance.GetLanguage(buffData.noteId);
                Utils.SetActive(mLabValue,true);
            }
            else
            {
                Utils.SetActive(mLabValue,true);
                mLabName.text = LanguageManager.Instance.GetLanguage(buffData.name);
                mLabDes.text = LanguageManager.Instance.GetLanguage(buffData.noteId);
                foreach (var partnerInfo in lst)
                {
                    // A null entry ends SetBuff at once, so the remaining requests and the grid
                    // and height update at the end of the method do not run.
                    if (partnerInfo == null)
                    {
                        return;
                    }
                    PetTameRefreshReq petInfo = new PetTameRefreshReq();
                    petInfo.petid = partnerInfo.id;
                    NetworkManager.Instance.SendMsgToServer(petInfo);
                }
            }
        }
        else
        {
            Utils.SetActive(mTrWuxing, false);
            mLabName.text = LanguageManager.Instance.GetLanguage(buffData.name);
            // Types without a case below keep whatever value and description text their labels
            // already had.
            switch (mBuffType)
            {
                case BuffType.masterhp:
                {
                    mLabValue.text = LanguageManager.Instance.GetLanguage(buffData.numberId, masterInfo.hp.ToString("N0"), masterInfo.maxHp.ToString("N0"));
                    mLabDes.text = LanguageManager.Instance.GetLanguage(buffData.noteId);
                    break;
                }
                case BuffType.mastermp:
                {
                    mLabValue.text = LanguageManager.Instance.GetLanguage(buffData.numberId, masterInfo.mp.ToString("N0"), masterInfo.maxMp.ToString("N0"));
                    mLabDes.text = LanguageManager.Instance.GetLanguage(buffData.noteId);
                    break;
                }
                case BuffType.mastervp:
                {
                    mLabValue.text = LanguageManager.Instance.GetLanguage(buffData.numberId, MyTeamInfo.Instance.vp.ToString("N0"), MyTeamInfo.Instance.maxVp.ToString("N0"));
                    mLabDes.text = LanguageManager.Instance.GetLanguage(buffData.noteId);
                    break;
                }
                case BuffType.hp:
                {
                    mLabValue.text = LanguageManager.Instance.GetLanguage(buffData.numberId, MyTeamInfo.Instance.teamHp.ToString("N0"));
                    mLabDes.text = LanguageManager.Instance.GetLanguage(buffData.noteId);
                    break;
                }
                case BuffType.mp:
                {
                    mLabValue.text = LanguageManager.Instance.GetLanguage(buffData.numberId, MyTeamInfo.Instance.teamMp.ToString("N0"));
                    mLabDes.text = LanguageManager.Instance.GetLanguage(buffData.noteId);
                    break;
                }
                case BuffType.worldlevel:
                {
                        int avgLevel = FoodManager.Instance.worldLevel - MyTeamInfo.Instance.masterPartner.level;
                    // Picks one of three descriptions from the master's showTownLevel: below
                    // worldBuffNeedLevel, below the displayed world level minus 20, or otherwise.
                    // With a need level of 30 and a displayed world level of 60, town level 25
                    // gives 100084, 35 gives 100085 (35 < 40) and 45 gives 100086.
                    if (MyTeamInfo.Instance.masterPartner.showTownLevel < GameParamData.Instance.worldBuffNeedLevel)
                    {
                            mLabDes.text = LanguageManager.Instance.GetLanguage(100084, MyTeamInfo.Instance.masterPartner.showTownLevel);
                        
                    }
                    else if (MyTeamInfo.Instance.masterPartner.showTownLevel < GameUtils.GetNoCareerShowIntLevel(FoodManager.Instance.worldLevel) - 20)
                        {    
                            mLabDes.text = LanguageManager.Instance.GetLanguage(100085, MyTeamInfo.Instance.masterPartner.showTownLevel);
                        }
                        else
                        {
                            mLabDes.text = LanguageManager.Instance.GetLanguage(100086, MyTeamInfo.Instance.masterPartner.showTownLevel);
                        }
                    mLabValue.text = LanguageManager.Instance.GetLanguage(buffData.numberId, GameUtils.GetNoCareerShowLevel(FoodManager.Instance.worldLevel));
                    break;
                }
            }
        }
        // mHeight is computed after all labels are filled, so it uses the heights of the text just
        // set.
        mGrid.Reposition();
        if (mBuffType == BuffType.pettame)
        {
            // A pettame row grows by one value-label height per tame partner, because Update
            // writes one line for each partner.
            mHeight = mInitHeight + mLabDes.height + mLabValue.height*MyTeamInfo.Instance.GetTamePartnerInfo().Count;
        }         
        else if (mBuffType != BuffType.card)
        {
            mHeight = mInitHeight + mLabDes.height + mLabValue.height;
        }
        else
        {
            if (MyTeamInfo.Instance.petCard == 0)
            {
                mHeight = mInitHeight + mLabDes.height + mLabValue.height;
            }
            else
            {
                // A row with an equipped card adds one grid cell for the wuxing grid, the same
                // cell that Awake subtracted from the initial height.
                mHeight = mInitHeight + mLabDes.height + mLabValue.height + mGrid.cellHeight;
            }
        }
    }

    /// <summary>
    /// This checks the current mBuffType, so it only unsubscribes while Buff still holds pettame.
    /// BuffWindow calls it on pettame rows when it unregisters.
    /// </summary>
    public void OnClearRegisterEvent()
    {
        if (mBuffType == BuffType.pettame)
        {
            MyTeamInfo.Instance.actionTamePartnerChange -= OnAttributeChange;
        }
    }

    /// <summary>
    /// Replaces every stored time with the current tameTime values, so the countdown restarts from
    /// the data MyTeamInfo now holds.
    /// </summary>
    void OnAttributeChange()
    {
        petTameTime.Clear();
        for (int i = 0; i < MyTeamInfo.Instance.GetTamePartnerInfo().Count; i++)
        {
            petTameTime.Add(MyTeamInfo.Instance.GetTamePartnerInfo()[i].tameTime);
        }
    }

    void Update()
    {
        if (mBuffType == BuffType.card)
        {
            if (MyTeamInfo.Instance.petCard > 4)
            {
                // The seconds left are split into hours, minutes and seconds; 3725 gives 1, 2 and
                // 5, shown as "01:02:05".
                long time = MyTeamInfo.Instance.petCardTime - GameTime.CurrentTime;
                long nHour = time / 60 / 60;
                long nMinute = (time - nHour * 60 * 60) / 60;
                long nSecond = time - nHour * 60 * 60 - nMinute * 60;
                string strTime = string.Format("{0:D2}", nHour) + ":" + string.Format("{0:D2}", nMinute) + ":" +
                                 string.Format("{0:D2}", nSecond);
                mLabValue.text = LanguageManager.Instance.GetLanguage(mBuffData.numberId,strTime);
            }
        }
        else if(mBuffType == BuffType.pettame)
        {
            string strText = string.Empty;
            string text = string.Empty;
            for (int i = 0; i < petTameTime.Count; i++)
            {
                // Each stored time drops by the frame duration. The float is cast to int before
                // the divisions, so 5400.7 gives hour 1 and min 30.
                petTameTime[i] -= Time.deltaTime;
                int hour = (int)petTameTime[i] / 60 / 60;
                int min = (int)petTameTime[i] / 60 - hour * 60;
                // Format 1656 with hours and minutes is used from one hour up. Below that, format
                // 1657 shows minutes only, so 1800 seconds shows min 30.
                if (hour > 0)
                {
                    text = LanguageManager.Instance.GetLanguage(1656, hour, min);
                }
                else
                {
                    text = LanguageManager.Instance.GetLanguage(1657, min);
                }
                RoleBuffData data = LoaderManager.Instance.GetConfigData<RoleBuffData>((int)mBuffType);
                // Lines for non-null partners are joined with newlines into the single value
                // label.
                if (MyTeamInfo.Instance.GetTamePartnerInfo()[i] != null)
                {
                    if (i > 0)
                    {
                        strText += "\n";
                    }
                    strText += LanguageManager.Instance.GetLanguage(data.numberId, MyTeamInfo.Instance.GetTamePartnerInfo()[i].name, text);
                }
            }
            mLabValue.text = strText;
        }
    }

    /// <summary>
    /// This is only valid after SetBuff; BuffWindow stacks the rows using it.
    /// </summary>
    public float height
    {
        get{ return mHeight; }
    }

    public void OnClickBtn()
    {
        if (actionClickBtn != null)
        {
            actionClickBtn.Invoke(mBuffType);
        }
    }

    public void OnClickBk()
    {
        if (actionClickBk != null)
        {
            actionClickBk.Invoke();
        }
    }

    public void OnClickInfoBtn()
    {
        if (actionClickInfoBtn != null)
        {
            actionClickInfoBtn.Invoke();
        }
    }
}
