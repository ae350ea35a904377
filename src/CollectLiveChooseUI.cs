/*
 * Shows one collection material in the scroll list and forwards clicks together with a flag saying
 * whether the material can be gathered now. RefreshUI gets the current life skill from the owning
 * window through the nowGetSkillInfo delegate. It then checks whether this item appears in the
 * skill's next-level material list. If it does, the entry shows an unlock-at-next-level label and
 * reports itself as not open; otherwise it shows the skill flag label and reports open.
 */
using UnityEngine;
using DraviLix;
using System.Collections.Generic;
using System;

public class CollectLiveChooseUI : BetterScrollObject
{
    #region 界面组件
    public UISprite mSprIcon;     // 图标
    public UILabel mLabName;      // 名称
    public UILabel mLabNextOpen;  // 下一级开启
    public Transform mSelect;   // 选择中
    #endregion

    #region 变量
    private LiveSkillInfo nowLiveSkillInfo;
    /// <summary>
    /// Must be assigned before RefreshUI runs, since RefreshUI calls it to get the skill.
    /// </summary>
    public GetSkillInfo nowGetSkillInfo;
    #endregion

    #region 回调
    public Action<ItemInfo, bool> actionOnClickChooseMat;
    #endregion

    #region 初始化
    protected override void OnInit()
    {
        Utils.SetActive(mSelect,false);
    }
    #endregion

    #region F:更改显示
    protected override void OnChange()
    {
        RefreshUI();
    }
    #endregion

    #region 变量
    public ItemInfo nowItemInfo
    {
        get
        {
            if (Data != null)
            {
                // Data is filled by the scroll base; this entry treats it as an ItemInfo.
                return (ItemInfo)Data;
            }
            return null;
        }
    }
    #endregion
    public UILabel mFlag;

    /// <summary>
    /// True when the item is usable at the current skill level; passed to the click callback.
    /// </summary>
    private bool isopen;
    public void RefreshUI()
    {
        ItemInfo itemInfo = nowItemInfo;
        if (itemInfo != null)
        {
            mLabName.text = itemInfo.name;
            GameUtils.SetBagItemIcon(mSprIcon, itemInfo);

            nowLiveSkillInfo = nowGetSkillInfo();

            List<ItemInfo> nextlvInfoList = LiveManager.Instance.GetNextLvCollectMatList(nowLiveSkillInfo, (int)nowLiveSkillInfo.skillTypeConfig);
            List<ItemInfo> matinfolist = new List<ItemInfo>();
            mFlag.text = LanguageManager.Instance.GetLanguage(3130,nowLiveSkillInfo.name);
            // Matching is by configID, so any next-level entry with the same config counts.
            for (int i = 0; i < nextlvInfoList.Count; i++)
            {
                if (nextlvInfoList[i].configID == itemInfo.configID)
                {
                    matinfolist.Add(nextlvInfoList[i]);
                }
            }

            // Example: with the skill at level 3 and this item in the next-level list, the label
            // is built with 4 and the item is reported as not open.
            if (matinfolist.Count > 0)
            {
                mLabNextOpen.text = LanguageManager.Instance.GetLanguage(364, nowLiveSkillInfo.level + 1);
                Utils.SetActive(mSelect, true);
                Utils.SetActive(mFlag, false);
                isopen = false;
            }
            else
            {
                Utils.SetActive(mSelect, false);
                Utils.SetActive(mFlag, true);
                isopen = true;
            }
               
        }
    }

    #region F:选择材料
    public void OnClickItem()
    {
        if (actionOnClickChooseMat != null)
        {
            // Sends the current item and its open flag; nothing happens when no callback is set.
            actionOnClickChooseMat(nowItemInfo,isopen);
        }
    }
    #endregion
}
