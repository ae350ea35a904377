/*
 * Shows the current holiday gift: its name, description, pictures and award items, with either a
 * claim button or a status label. Which one appears depends on whether today is the holiday and on
 * comparing the last claim time with the gift's Time. On open, once per eve day, it also sets a
 * flag in HolidayGiftManager and GameSetting, and it opens EasyBuyWindow alongside. A changed
 * holiday_gift_time redraws the window, a successful pk server connection closes it, and the claim
 * button sends the gift id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DraviLix;

public class HolidayGiftWindow : MyWindow
{
    public Transform mTrcloseBtn;
    public UILabel mLabdes;
    public UILabel mLabName;
    public UITexture mTexBg;
    public UITexture mSpPic;
    public Transform mTrgetBtn;
    public UILabel mLabBtn;
    public UILabel mLabBtnNoGet;
    public Transform mTrBtnBg;
    public UIScrollView mScGifhtScroll;
    public UIGrid mScGifhtGrid;
    public UITexture mLeftModelRenderTex;
    /// <summary>
    /// Set in RefreshUI from HolidayGiftManager; it decides which of the button and the status
    /// label is active.
    /// </summary>
    bool isHoliday = false;

    /// <summary>
    /// Gift on display; it is reloaded on each RefreshUI and read by GetAwardItem.
    /// </summary>
    HolidayGiftInfo curGiftData;
    protected override void OnInitWindow()
    {
        // The claim button's click goes straight to GetAwardItem.
        UIEventListener.Get(mTrgetBtn.gameObject).onClick = GetAwardItem;
    }

    protected override void OnOpenWindow()
    {
        RefreshUI();
        bool isStartHolidayByAdvance = HolidayGiftManager.Instance.IsHolidayEveDay();//节日前一天提前开始并且系统没有开系统打开活动(不是攻击力打开的)
        // Runs only on the eve day and only once, because isBeforeHolidayOpenWindow is set to true
        // inside the block.
        if (isStartHolidayByAdvance && !HolidayGiftManager.Instance.isBeforeHolidayOpenWindow)
        {
            string nowTimeStr;
            int nowTimeInt;
            DateTime time = GameTime.ServerDataTime;
            // Server time is turned into an invariant-culture string, and SwitchTimeFormat
            // converts that string to an int for the stored flag.
            nowTimeStr = time.ToString(CultureInfo.InvariantCulture);
            nowTimeInt = HolidayGiftManager.Instance.SwitchTimeFormat(nowTimeStr);            
            HolidayGiftManager.Instance.isBeforeHolidayOpenWindow = true;
            HolidayGiftManager.Instance.actionRefreshBeforeHolidayFlag();
            // The stored value is the converted time, an underscore and 1.
            GameSetting.BeforeHolidayOneDayFlag = nowTimeInt + "_" + 1;//一天或者几天
        }

        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>()
        {
            EasyBuyOpType.normal,
            mbIndependent
        });
    }


    /// <summary>
    /// 刷新节日领取状态
    /// </summary>
    private void RefreshUI()
    {
         // With no current gift, nothing is drawn and the earlier contents stay.
         curGiftData = HolidayGiftManager.Instance.GetCurGiftData();
        if (curGiftData == null)
        {
            return;
        }
        isHoliday = HolidayGiftManager.Instance.IsHoliday();

        mLabdes.text = curGiftData.Des;

        mTexBg.LoadTexture("jieri_bg");
        mLabName.text = curGiftData.Name;
        mSpPic.LoadTexture(curGiftData.Picture);
        //物品显示
        if (curGiftData.award != null)
        {
            List<BagObjectInfo> mItemList = curGiftData.award.awardItemList;
            // Clears old grid children before adding, so repeated refreshes don't stack items.
            Utils.ClearChildList(mScGifhtGrid);
            // Partner awards are appended as items built from their itemId.
            for (int j = 0; j < curGiftData.award.awardParterList.Count; ++j)
            {
                mItemList.Add(ItemInfo.NewItemInfo(curGiftData.award.awardParterList[j].itemId));
            }
            for (int i = 0; i < mItemList.Count; ++i)
            {
                var go = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
                Utils.SetTransParent(go, mScGifhtGrid.transform);
                go.name = "MonthBuyAwardItemUI" + i;

                FinalItemUI item = go.GetComponent<FinalItemUI>();
                item.actionClickItemCount = OnClickIcon;
                item.SetItem(mItemList[i], mItemList[i].count, isName: false, isaddspr: false, isactive: false, ismyself: false, ismagname: false, iscount: false);
            }
            mScGifhtGrid.Reposition();
            mScGifhtScroll.ResetPosition();
        }

        // a is 0 when today is the last claim time; otherwise it is the last holiday claim time
        // from the manager. It is compared with the gift's Time parsed as an int.
        int a = HolidayGiftManager.Instance.GetTadayIsLastGetTime() ? 0 : HolidayGiftManager.Instance.GetLastHolidayGetGiftTime();//最后一天领取时间减少剩余没有领取的天数

        if (isHoliday)
        {
            // Equal values mean the gift counts as claimed: the status label shows its text, and
            // the button is hidden and its collider disabled; int.Parse throws if Time is not
            // numeric.
            if (a == int.Parse(curGiftData.Time))
            {
                Utils.SetActive(mLabBtnNoGet, isHoliday);
                Utils.SetActive(mTrgetBtn, !isHoliday);
                mTrgetBtn.GetComponent<BoxCollider>().enabled = !isHoliday;                 
                mLabBtnNoGet.text = LanguageManager.Instance.GetLanguage(3833);
            }
            else
            {
                Utils.SetActive(mLabBtnNoGet, !isHoliday);
                mLabBtn.text = LanguageManager.Instance.GetLanguage(3832);

                Utils.SetActive(mTrgetBtn, isHoliday);
                mTrgetBtn.GetComponent<BoxCollider>().enabled = isHoliday;
            }           
        }
        else
        {
            // Outside the holiday the button is hidden and the label shows characters 4-5 and 6-7
            // of Time joined by a slash; for example "12345678" gives "56/78".
            Utils.SetActive(mTrgetBtn, isHoliday);
            Utils.SetActive(mLabBtnNoGet, !isHoliday);
            mTrgetBtn.GetComponent<BoxCollider>().enabled = isHoliday;
            mLabBtnNoGet.text = LanguageManager.Instance.GetLanguage(3834, curGiftData.Time.Substring(4, 2) + "/" + curGiftData.Time.Substring(6, 2));
        }
    }

    /// <summary>
    /// 点击道具图标
    /// </summary>
    /// <param name="_info"></param>
    private void OnClickIcon(BagObjectInfo _info, int count)
    {
        //Icon的点击事件
        if (_info != null)
        {
            // Equipment opens equip tips. Other items are rebuilt from configID: pets open partner
            // tips built from itemValue, and everything else opens item tips with the clicked
            // count. Each one gets an unlock time of -1 before it is shown.
            if (_info.itemType == ItemType.equip)
            {
                EquipInfo equipInfo = (EquipInfo)_info;
                equipInfo.unlockTime = -1;

                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>()
                {
                    equipInfo,
                    EquipTipsOpenType.nobtn,
                    null,
                });
            }
            else
            {
                ItemInfo itemInfo = ItemInfo.NewItemInfo(_info.configID);
                if (itemInfo.subType == ItemSubType.pet)
                {
                    PartnerInfo partner =PartnerInfo.NewConfigPartnerInfo(itemInfo.itemValue);
                    partner.unlockTime = -1;
                    UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>()
                    {
                        partner
                    });
                }
                else
                {
                    itemInfo.count = count;
                    itemInfo.unLockTime = -1;
                    UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>()
                    {
                        itemInfo,
                        ItemTipsOpenType.notbag,
                        false,
                    });
                }
            }
        }
    }

    #region event协议监听
    /// <summary>
    /// Both subscriptions are undone in OnUnRegister with the same handlers.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;

        MyTeamInfo.Instance.actionTeamLongAttributeChange += UpdateViewUI;
    }

    protected override void OnUnRegister()
    {
        MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;

        MyTeamInfo.Instance.actionTeamLongAttributeChange -= UpdateViewUI;
    }



    /// <summary>
    /// Closes the window once the pk server connection succeeds; other results are ignored.
    /// </summary>
    private void OnConnectPkServerResult(NetworkType _result)
    {
        if (_result == NetworkType.ConnectSucceed)
        {
            CloseWindow();
        }
    }

    /// <summary>
    /// Only holiday_gift_time changes whose value actually differs trigger a redraw.
    /// </summary>
    private void UpdateViewUI(TeamAttribute attr, long oldValue, long newValue)
    {
        switch (attr)
        {
            case TeamAttribute.holiday_gift_time:
                {
                    if (oldValue != newValue)
                    {
                        RefreshUI();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Uses the gift loaded by the most recent RefreshUI.
    /// </summary>
    private void GetAwardItem(GameObject go)
    {
        MsgManager.Instance.SendHolidayGiftReq(curGiftData.Id);
    }

    #endregion
    private void CloseWindow()
    {
        UIManager.Instance.CloseWindow<HolidayGiftWindow>();
    }

}
