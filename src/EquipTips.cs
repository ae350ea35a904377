/*
 * Builds an equipment tooltip: SetEquip fills the header from the item, optionally compares it
 * with a second item, fills three variable sections (base attributes, jewels, special attributes)
 * and then WindowPos stacks them. The section fill methods record AttributeCount and specialCount,
 * which WindowPos reads, so they must run before it. Layout offsets are computed from positions
 * and sizes captured in Awake, so repeated calls do not pile up. The background sprite's final
 * size is exposed through width and height for callers that place the tooltip.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DraviLix;
using System.Linq;

public class EquipTips : MonoBehaviour
{
    public System.Action actionOnClickBk;
    public Transform equip;
    public UILabel mLabName;
    public Transform mTrcompare;

    public UISprite mSprBk;//背景大小（需动态计算）
    public UISprite mSprIcon;//图标
    public UISprite mSprRare;//稀有度边框
    public UISprite mSprLock;//锁
    public UISprite mSprTimeLock;//时间锁


    public Transform mTrIconStrengthen;//强化
    public UILabel mLabIconStrengthen;
    public UILabel mLabType;
    public UILabel mLabLevel;
    public UILabel mLabQualityLevel;
    public Transform mTrCombat;//战力
    public UILabel mLabCombat;

    public UILabel mLabCareer;//职业

    public Transform mTrAttrLabel;

    public Transform mTrjewel;
    public Transform mTrSpecial;
    public Transform mTrUnder;

    public UIGrid mGridAttr;
    public UIGrid mGridJewel;
    public UIGrid mGridSpecial;
    public Transform mTrAttr;

    public UILabel mLabTime;
    public UISprite mSprCombat;//战力性质
    public Transform mTrBk;
    private int initBkHeight;
    private int initTimeHeight;
    private float initAttrPosY;
    private float initJewelPosY;
    private float initSpecialPosY;
    private float initUnderPosY;
    private int AttributeCount;
    private bool isHeaddress;
    private int specialCount;
    public List<EquipTipsAttributeUI> mListEquipAttributeUI = new List<EquipTipsAttributeUI>();
    public List<JewelAttrbuteUI> mListJewelAttrbuteUI = new List<JewelAttrbuteUI>();
    public List<EquipTipsSpecialAttrbuteUI> mListSpecialAttrbuteUI = new List<EquipTipsSpecialAttrbuteUI>();

    /// <summary>
    /// Captures the designed layout; WindowPos measures every shift from these values.
    /// </summary>
    void Awake()
    {
        Utils.SetActive(mSprCombat, false);
        initAttrPosY = Utils.GetLocalPositionY(mTrAttr);
        initJewelPosY = Utils.GetLocalPositionY(mTrjewel);
        initSpecialPosY = Utils.GetLocalPositionY(mTrSpecial);
        initBkHeight = mSprBk.height;
        initTimeHeight = mLabTime.height;
        initUnderPosY = Utils.GetLocalPositionY(mTrUnder);
    }

    private EquipInfo mEquip;
    private EquipInfo mComPareEquip;

    /// <summary>
    /// A null equipment leaves the tooltip as it was.
    /// </summary>
    public void SetEquip(EquipInfo _equip,EquipInfo _compareequip=null )
    {
        mEquip = _equip;
        mComPareEquip = _compareequip;
        if (mEquip != null)
        {
            isHeaddress = mEquip.equipType == EquipType.headdress;
            // The compare marker is shown when this exact item is what the master partner wears in
            // that slot.
            Utils.SetActive(mTrcompare, MyTeamInfo.Instance.masterPartner.GetEqip(_equip.equipType) == _equip);
            GameUtils.SetBagItemIcon(mSprIcon, mEquip);
            mSprRare.spriteName = mEquip.qualitySpriteName;
            Utils.SetActive(mSprLock, mEquip.LockType == ItemLockType.notSell);
            Utils.SetActive(mSprTimeLock, mEquip.LockType == ItemLockType.timeSell);
            Utils.SetActive(mTrIconStrengthen, mEquip.strengthenLevel > 0);
            mLabIconStrengthen.text = "+"+ mEquip.strengthenLevel;
            mLabName.text = mEquip.isSpecialEquip ? mEquip.name : mEquip.name+mEquip.equiptitlename;
            mLabType.text = mEquip.subTypeName;
            mLabCareer.text = mEquip.careerStr;
            mLabLevel.text = "Lv." + mEquip.showLevel;
            mLabCombat.text = mEquip.combatValue.ToString();
            Utils.SetActive(mSprCombat, mComPareEquip != null && mEquip != mComPareEquip);
            // Arrow direction follows own minus compared combat value, e.g. 1200 against 1000
            // gives 200 and an up arrow.
            if (_compareequip != null && mEquip.combatValue != mComPareEquip.combatValue)
            {
                int num = mEquip.combatValue - mComPareEquip.combatValue;
                Utils.SetActive(mSprCombat, num != 0);
                mSprCombat.spriteName = num > 0 ? "arrow_up" : "arrow_down";
            }
            mLabQualityLevel.text = mEquip.qualityLevel;
            string str = string.Empty;
            if (mEquip.LockType == ItemLockType.canSell)
            {
                str += LanguageManager.Instance.GetLanguage(3345);
            }
            else if (mEquip.LockType == ItemLockType.timeSell)
            {
                // unlockTime is read as seconds since the Unix epoch and formatted day/month/year.
                string time = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(mEquip.unlockTime).ToString("dd/MM/yyyy HH:mm");
                str += LanguageManager.Instance.GetLanguage(3347, time);
            }
            else
            {
                str += LanguageManager.Instance.GetLanguage(3346);
            }
            if (mEquip.isOverdueEquip)
            {
                // An overdueTime of zero shows disappearTime instead of a date; either line is
                // appended after a blank line.
                if (mEquip.overdueTime == 0)
                {
                    str += "\n\n" + LanguageManager.Instance.GetLanguage(3377, mEquip.disappearTime);
                }
                else
                {
                    string time = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(mEquip.overdueTime).ToString("dd/MM/yyyy HH:mm");
                    str += "\n\n" + LanguageManager.Instance.GetLanguage(3348, time);
                }
            }
            mLabTime.text = str;
            SetAttribute(mEquip,mComPareEquip);
            JewelAttribute(mEquip);
            SetSpecialAttr(mEquip);
            WindowPos(mEquip);
        }
    }
    /// <summary>
    /// Sections are laid out for 4 attribute rows, 3 jewel rows and 5 special rows; each missing
    /// row shifts later sections up by one cell, and an empty section is hidden and gives back 22
    /// more units. Example: attribute cellHeight 30 with 2 attributes moves the jewel block by 60,
    /// with none by 142.
    /// </summary>
    private void WindowPos(EquipInfo _equip)
    {
        Utils.SetActive(mTrAttrLabel, AttributeCount == 0 ? false : true);
        Utils.SetActive(mTrjewel, _equip.jewelCount == 0 ? false : true);
        Utils.SetActive(mTrSpecial, specialCount == 0 ? false : true);
        int attrinum =0;
  
        attrinum = AttributeCount;
        int jewelnum = _equip.jewelCount;
        float attromovenum = 0;
        if (attrinum == 0)
        {
            attromovenum = mGridAttr.cellHeight * (4 - attrinum) + 22;
        }
        else
        {
            attromovenum = mGridAttr.cellHeight * (4 - attrinum);
        }
        float jewelmovenum = 0;
        if (jewelnum == 0)
        {
            jewelmovenum = mGridJewel.cellHeight * (3 - jewelnum) + 22;
        }
        else
        {
            jewelmovenum = mGridJewel.cellHeight * (3 - jewelnum);
        }
        float specialmovenum = 0;
        if (specialCount == 0)
        {
            specialmovenum = mGridSpecial.cellHeight * (5 - specialCount) + 22;
        }
        else
        {
            specialmovenum = mGridSpecial.cellHeight * (5 - specialCount);

        }



        // Each section moves by the sum of the shrinkage of every section above it.
        Utils.SetLocalPositionY(mTrjewel, initJewelPosY + attromovenum);
        Utils.SetLocalPositionY(mTrSpecial, initSpecialPosY + attromovenum + jewelmovenum);
        Utils.SetLocalPositionY(mTrUnder, initUnderPosY + attromovenum + jewelmovenum+ specialmovenum);
        float bghight = 0;
        Utils.SetLocalPositionY(mTrAttr, initAttrPosY);
        // The background shrinks by the same total and grows when the time label is taller than at
        // Awake, e.g. 20 units taller adds 20.
        bghight = initBkHeight - attromovenum - jewelmovenum- specialmovenum- (initTimeHeight - mLabTime.height);
        mSprBk.height = (int)bghight;
        // Places the equip root half the background height below this object's origin, keeping the
        // tooltip centered for its new height.
        Utils.SetLocalPositionY(equip, - bghight / 2);
    }
    public void SetScrollView(UIScrollView _uiscrollview)
    {
        // Adds the drag forwarding on the background child and sets its scroll view.
        UIDragScrollView dragScroll = transform.Find("equip/bk/bk").gameObject.AddComponent<UIDragScrollView>();
        dragScroll.scrollView = _uiscrollview;
    }
    
    /// <summary>
    /// Special equipment lists every nonzero value of all its attribute sets without comparison;
    /// other equipment lists its strengthened attributes with a difference against the compared
    /// item.
    /// </summary>
    private void SetAttribute(EquipInfo _equip, EquipInfo _compareequip)
    {
        int num = 0;
        if (_equip.isSpecialEquip)
        {
            foreach (WinAttributeSet winAttributeSet in _equip.specialEquipAttributeSetList)
            {
                foreach (KeyValuePair<WinAttributeType, int> v in winAttributeSet)
                {
                    if (v.Value == 0)
                    {
                        continue;
                    }
                    else
                    {
                        if (num < mListEquipAttributeUI.Count)
                        {
                            int addnum = 0;
                            mListEquipAttributeUI[num].Show(true);
                            mListEquipAttributeUI[num].SetAttribute(v.Key, v.Value, addnum);
                        }
                        ++num;
                    }
                }
            }
        }
        else
        {
            foreach (KeyValuePair<WinAttributeType, int> v in _equip.strengthenAttributeSet)
            {
                if (v.Value == 0)
                {
                    continue;
                }
                else
                {
                    if (num < mListEquipAttributeUI.Count)
                    {
                        int addnum = 0;
                        if (!_equip.isSpecialEquip)
                        {
                            if (_compareequip != null)
                            {
                                // Positive when the compared item is higher, e.g. own 50 against
                                // 80 gives 30, which EquipTipsAttributeUI shows as a down arrow.
                                addnum = _compareequip.strengthenAttributeSet.GetAttributeValue(v.Key) - v.Value;
                            }
                        }
                        mListEquipAttributeUI[num].Show(true);
                        mListEquipAttributeUI[num].SetAttribute(v.Key, v.Value, addnum);
                    }
                    ++num;
                }
            }
        }
        // Capped at 4 because WindowPos lays out at most 4 rows.
        AttributeCount = num>=4 ? 4: num;
        // With no attributes every row is hidden and the header is turned off.
        if (num == 0)
        {
            Utils.SetActive(mTrAttrLabel, false);
            for (int i = 0; i < mListEquipAttributeUI.Count; ++i)
            {
                mListEquipAttributeUI[i].Show(false);
            }
        }
        else
        {
            Utils.SetActive(mTrAttrLabel, true);
            for (int i = num; i < mListEquipAttributeUI.Count; ++i)
            {
                mListEquipAttributeUI[i].Show(false);
            }
        }

    }
    private void JewelAttribute(EquipInfo _equip)
    {
        // A null list hides the jewel section; otherwise every jewel row is filled, with 0 for
        // slots past the end of the list.
        var jewelList = _equip.jewelIDList;
        if (jewelList == null)
        {
            Utils.SetActive(mTrjewel, false);
            return;
        }
        Utils.SetActive(mTrjewel, true);
        for (int i = 0; i < mListJewelAttrbuteUI.Count; i++)
        {
            mListJewelAttrbuteUI[i].SetAttribute(_equip,i < jewelList.Count ? jewelList[i] : 0);
        }
    }

    private void SetSpecialAttr(EquipInfo _equip)
    {
        var _specialinfolist = _equip.GetSpecialInfoList(EquipInfo.SpecialAttriType.now);
        List<int> _specialopentypelist = Utils.GetIntListByComma(GameParamData.Instance.washOpen);
        List<string> specialinfos = new List<string>();
        specialinfos.Clear();
        for (int i = 0; i < _specialinfolist.Count; i++)
        {
            // Each description is colored by its quality.
            specialinfos.Add(GameUtils.GetColorFormatStringByQuality(_specialinfolist[i].GetDes(), _specialinfolist[i].quality));
        }
        specialCount = specialinfos.Count;

        // Padded to 5 entries with null so rows beyond the real count are hidden by
        // SetAttribute(null).
        for (int i = specialinfos.Count; i < 5; ++i)
        {
            specialinfos.Add(null);
        }
        for (int i = 0; i < mListSpecialAttrbuteUI.Count; i++)
        {
            var _ui = mListSpecialAttrbuteUI[i];
            _ui.SetAttribute(specialinfos[i]);
            if (i < _specialinfolist.Count)
            {
                _ui.specialInfo = _specialinfolist[i];
            }
        }

    }
    /// <summary>
    /// Entries that only add attributes, or have no skill text, open nothing; otherwise the text is
    /// shown in a TextTipsWindow at the origin.
    /// </summary>
    private void OnClickSpecial(EquipSpecialInfo _info)
    {
        EquipSpecialInfo _infotemp = _info;
        if (_infotemp == null || _infotemp.isAddAttribute)
        {
            return;
        }
        string _des = _infotemp.skillDes;
        if (string.IsNullOrEmpty(_des))
        {
            return;
        }
        //打开文字显示窗口
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, _des });
    }

    /// <summary>
    /// Background size after WindowPos; width and bkWidth return the same value.
    /// </summary>
    public float width
    {
        get
        {
            return mSprBk.width;
        }
    }
    public float bkWidth
    {
        get
        {
            return  mSprBk.width;
        }
    }
    public float height
    {
        get
        {   
            return mSprBk.height;
        }
    }

    public void OnClickBk()
    {
        if (actionOnClickBk != null)
            actionOnClickBk();
    }
}
