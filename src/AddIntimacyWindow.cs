/*
 * Lets the player raise a partner's intimacy by using a configured item on that partner. The
 * window shows the current level, progress toward the next level and the attribute gains. The
 * partner comes in through the window parameter list. The window subscribes to that partner's
 * attribute changes and to bag changes so that it redraws after the server applies each use.
 * Pressing and holding the background sends item-use requests again and again, with a shrinking
 * interval between them; a short tap sends one request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DraviLix;

public class AddIntimacyWindow : MyWindow
{
    public UIGrid mGridAttr;
    public GameObject mGoAttr;
    public UILabel mLabLevel;//伙伴等级
    public UISlider mSlider;//经验条
    public UILabel mLabSliderValue;//经验条值
    public Transform mTrItem;
    /// <summary>
    /// Created once in OnInitWindow from the FinalItemUI prefab and reused for every refresh.
    /// </summary>
    FinalItemUI mItemUI;
    public UIEventListener mLisBk;
    PartnerInfo mPartner;

    /// <summary>
    /// Hold state: pressTime is how long the press has lasted, timer is the time since the last
    /// repeated use, and changeSpeedTime is the current interval between repeats.
    /// </summary>
    private bool isPress;
    float pressTime;
    float timer;
    float changeSpeedTime = 0.4f;
    ItemInfo mItem;

    protected override void OnInitWindow()
    {
        GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
        Utils.SetTransParent(go, mTrItem);
        mItemUI = go.GetComponent<FinalItemUI>();
        // onPress fires on both press and release, which OnClickBtn uses to tell a tap from a
        // hold.
        mLisBk.onPress = OnClickBtn;
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mPartner };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        SetPartnerInfo((PartnerInfo)_params[0]);
    }
    //设置伙伴
    void SetPartnerInfo(PartnerInfo _partnerinfo)
    {
        if (mPartner != null)
        {
            mPartner.actionAttributeChange -= OnAttributeChange;
        }

        mPartner = _partnerinfo;

        if (mPartner != null)
        {
            mPartner.actionAttributeChange += OnAttributeChange;
        }
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    /// <summary>
    /// Relies on OnSetWindowParamList having set mPartner, because the refresh methods dereference
    /// it.
    /// </summary>
    protected override void OnOpenWindow()
    {
        RefreshInfo();
        RefreshAttribute();
        RefreshItem();
    }
    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {
        BagManager.Instance.actionBagChange += OnBagChange;
    }

    protected override void OnUnRegister()
    {
        BagManager.Instance.actionBagChange -= OnBagChange;
        SetPartnerInfo(null);
    }

    protected override void OnUpdate()
    {
        if (isPress)
        {
            pressTime += Time.deltaTime;
            // Repeats begin only after 0.3 s of holding. The first use comes about 0.4 s later, at
            // roughly 0.7 s. Each repeat then shortens the interval by 0.04 s (0.36, 0.32, ...),
            // until 0.12 would fall below the floor and is clamped to 0.15.
            if (pressTime > 0.3f)
            {
                timer += Time.deltaTime;
                if (timer > changeSpeedTime)
                {
                    timer = 0;
                    changeSpeedTime -= 0.04f;
                    if (changeSpeedTime < 0.15f)
                    {
                        changeSpeedTime = 0.15f;
                        OnUse();
                    }
                    else
                    {
                        OnUse();
                    }
                }
            }
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<AddIntimacyWindow>();
    }

    void OnBagChange(ItemType type, BagObjectInfo _info)
    {
        RefreshItem();
    }

    //属性变化
    void OnAttributeChange(WinAttributeType _type, int _old, int _new)
    {
        switch (_type)
        {
            case WinAttributeType.intimacy:
                RefreshAttribute();
                RefreshInfo();
                break;
            default:
                break;
        }
    }
    //刷新伙伴信息
    void RefreshInfo()
    {
        // Each level's row holds the intimacy threshold for that level; the next level's row
        // supplies the target.
        IntimacyData data = LoaderManager.Instance.GetConfigData<IntimacyData>(mPartner.intimacyLevel);
        IntimacyData nextdata = LoaderManager.Instance.GetConfigData<IntimacyData>(mPartner.intimacyLevel + 1);
        if (data == null)
        {
            // Without a row for the current level, the labels and slider keep their previous
            // values.
            return;
        }
        string str;
        // At the top level there is no next row, so the bar is full and the label shows the
        // current threshold.
        if (nextdata == null)
        {
            str = "Lv." + mPartner.intimacyLevel;
            mSlider.value = 1f;
            mLabSliderValue.text = mPartner.intimacy + "/" + data.value;
        }
        else
        {
            // The percentage is truncated. For example, thresholds of 100 and 300 with intimacy
            // 150 give 50/200, which displays as "( 25% )".
            str = "Lv." + mPartner.intimacyLevel + " ( " + ((int)(((float)mPartner.intimacy - data.value) / (nextdata.value - data.value) * 100f)).ToString() + "% )";
            mSlider.value = ((float)mPartner.intimacy - data.value) / (nextdata.value - data.value);
            mLabSliderValue.text = mPartner.intimacy + "/" + nextdata.value;
        }
        mLabLevel.text = str;
    }
    //刷新伙伴属性
    void RefreshAttribute()
    {
        WinAttributeSet set = mPartner.GetIntimacyAttribute();
        WinAttributeSet nextset = mPartner.GetNextIntimacyAttribute();
        int i = 0;
        // Zero-valued attributes are skipped. Rows named "attr"+i count only the attributes that
        // are shown, so existing children are reused by position and new ones are cloned from
        // mGoAttr.
        foreach (KeyValuePair<WinAttributeType, int> kv in set)
        {
            if (kv.Value == 0)
            {
                continue;
            }
            Transform tr = mGridAttr.transform.Find("attr" + i);
            if (tr == null)
            {
                GameObject go = UnityEngine.Object.Instantiate(mGoAttr) as GameObject;
                Utils.SetTransParent(go, mGridAttr.transform);
                go.name = "attr" + i;
                tr = go.transform;
            }
            Utils.SetActive(tr, true);
            IntimacyAttributeUI attrui = tr.GetComponent<IntimacyAttributeUI>();
            string newstr = string.Empty;
            string value = string.Empty;
            string nextvalue = string.Empty;
            if (WinUtils.rangeAttribute.Contains(kv.Key))
            {
                // Values of range attributes are stored in tenths of a percent, so 125 displays as
                // "12.5%".
                value = (kv.Value / 10f) + "%";
                nextvalue = (nextset.GetAttributeValue(kv.Key) / 10f) + "%";
            }
            else
            {
                value = kv.Value.ToString();
                nextvalue = nextset.GetAttributeValue(kv.Key).ToString();
            }
            // At max intimacy there is no next value, so language text 3452 replaces the ">>"
            // comparison.
            if (mPartner.isMaxIntimacy())
            {
                newstr = value + "(" + LanguageManager.Instance.GetLanguage(3452) + ")";
            }
            else
            {
                newstr = value + "   >>   " + nextvalue;
            }
            attrui.SetValue(kv.Key, newstr);
            i++;
        }
        mGridAttr.Reposition();
    }

    void RefreshItem()
    {
        // Runs on every bag change, rebuilding the displayed item from the configured intimacy
        // item id with a fixed count of 1.
        int id = GameParamData.Instance.intimacyItem;
        ItemInfo tmpItem = ItemInfo.NewItemInfo(id);
        mItem = tmpItem;
        mItemUI.SetItem(tmpItem, 1, false, false, true, true);
    }

    /// <summary>
    /// Checks the bag again before each send, so a hold stops sending once the stack runs out. Uses
    /// the first matching bag item, one at a time. Nothing changes locally; the display updates
    /// through the partner's attribute event.
    /// </summary>
    void OnUse()
    {
        if (BagManager.Instance.GetItemCountByConfigID(mItem.configID, Place.BAG) < 1)
        {
            return;
        }
        long itemId = BagManager.Instance.FindItemByConfigID(mItem.configID, Place.BAG).id;
        ItemUseReq rep = new ItemUseReq();
        rep.id = itemId;
        rep.num = 1;
        rep.partnerid = mPartner.id;
        rep.type = 1;
        NetworkManager.Instance.SendMsgToServer(rep);
    }

    /// <summary>
    /// With no item in the bag, notice 134 is shown and holding is cancelled. A release after less
    /// than 0.3 s counts as a tap and uses one item. pressTime &gt; 0 needs at least one Update to
    /// have run during the press. All hold counters are reset on both press and release.
    /// </summary>
    void OnClickBtn(GameObject _go, bool _state)
    {
        if (mItem == null)
            return;
        if (BagManager.Instance.GetItemCountByConfigID(mItem.configID, Place.BAG) > 0)
        {
            isPress = _state;
            if (!_state && pressTime > 0 && pressTime < 0.3f)
            {
                OnUse();
            }

            pressTime = 0;
            timer = 0;
            changeSpeedTime = 0.4f;
        }
        else
        {
            GameNotice.ShowNotice(134, null, null, null);
            isPress = false;
        }

    }
}
