/*
 * Shows and edits the command one combatant performs on its own in auto combat. The command is
 * kept in GameRecord under the combatant's player id. OnRefreshUI turns the stored command into an
 * icon and a count or level label, and OnClickSkill opens the skill window in auto mode, stores
 * the pick and redraws. SetWinCtrl binds the combatant and must come first; until then a click
 * only shows a notice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DraviLix;

/// <summary>
/// 战斗自动设置技能
/// </summary>
public class CombatDefineSkillUI : MonoBehaviour
{

    /// <summary>
    /// 按钮UI
    /// </summary>
    public Transform mTr;
    public UISprite mSprIcon;
    public UILabel mLabLevel;

    WinCtrl mWinCtrl;

    public WinCtrl winCtrl
    {
        get { return mWinCtrl; }
    }



    public void SetWinCtrl(WinCtrl _wc)
    {
        mWinCtrl = _wc;
        OnRefreshUI();
    }

    /// <summary>
    /// With no combatant, only the level label is hidden; the icon keeps its last look.
    /// </summary>
    public void OnRefreshUI()
    {
        if (mWinCtrl != null)
        {
            Utils.SetActive(mTr, true);
            WinAotoCommandRecord record = GameRecord.GetRecordAotoDefineSkill(mWinCtrl.winPlayer.id);
            // Escape shows the run icon, item shows the item icon and bag count, and defense shows
            // the shield icon. Any other command type is drawn as a skill.
            switch (record.cmdType)
            {
                case WinCommandType.escape: //逃跑
                    {
                        mSprIcon.SetAtlasAndSpriteName("skill","run_icon");
                    }
                    break;
                case WinCommandType.item: //物品
                    {
                        ItemData data = LoaderManager.Instance.GetConfigData<ItemData>(record.configID);
                        if (data!=null)
                        {
                            mSprIcon.SetAtlasAndSpriteName("item",data.icon);
                            int itemCount = BagManager.Instance.GetItemCountByConfigID(data.id,Place.BAG);
                            mLabLevel.text = itemCount.ToString();
                            // The count label, e.g. "3", shows only while the bag holds at least
                            // one of the item and hides at zero.
                            if (itemCount > 0)
                            {
                                Utils.SetActive(mLabLevel, true);
                            }
                            else
                            {
                                Utils.SetActive(mLabLevel, false);
                            }
                        }
                        
                    }
                    break;
                case WinCommandType.defense: //防御
                    {
                        mSprIcon.SetAtlasAndSpriteName("skill","dun_icon");
                        Utils.SetActive(mLabLevel,false);
                    }
                    break;
                default:
                    {
                        // A config ID of 0 or below means no skill is stored. That case, and an ID
                        // the combatant does not have, both fall back to its base normal skill.
                        SkillInfo info = record.configID <= 0 ? null: mWinCtrl.info.GetCombatSkill(record.configID);

                        if (info == null)
                        {
                            info = mWinCtrl.info.baseNormalSkill;
                            Utils.SetActive(mLabLevel, false);
                        }

                        if (info != null)
                        {
                            mSprIcon.SetAtlasAndSpriteName("skill",info.icon);
                            mLabLevel.text = info.level + string.Empty;
                            // Level labels show only for non-base skills, so a fallback normal
                            // skill that is not a base skill shows its level again.
                            if (info.isBaseSkill)
                            {
                                Utils.SetActive(mLabLevel, false);
                            }
                            else
                            {
                                Utils.SetActive(mLabLevel, true);
                            }
                        }
                        
                    }
                    break;
            }
            
        }
        else
        {
            Utils.SetActive(mLabLevel, false);
        }
    }

    //点击技能选择
    public void OnClickSkill()
    {
        if (mWinCtrl != null)
        {
            Action<WinCtrl, ItemSkillOpData> func = (_wc, _data) =>
            {
                // The skill window encodes defend as an entry with neither item nor skill, so that
                // case is checked first; defense is stored with config ID 0.
                if (_data.skillinfo == null && _data.iteminfo == null)
                {
                    GameRecord.SetRecordAotoDefineSkill(_wc.winPlayer.id, WinCommandType.defense,0,string.Empty);
                    
                }
                else if (_data.skillinfo != null)
                {
                    GameRecord.SetRecordAotoDefineSkill(_wc.winPlayer.id, WinCommandType.skill, _data.skillinfo.configID, string.Empty);
                }
                else if (_data.iteminfo != null)
                {
                    GameRecord.SetRecordAotoDefineSkill(_wc.winPlayer.id, WinCommandType.item, _data.iteminfo.configID, string.Empty);
                }
                // Redraws from the record just written.
                OnRefreshUI();
            };
            // The third window parameter is the auto state: the skill window then also lists
            // defend and the bomb items.
            UIManager.Instance.OpenWindowByParamList<CombatChooseSkillWindow>(new List<object>() { mWinCtrl, func, true }, false);
        }
        else
        {
            // Notice 339 is shown when no combatant is bound.
            GameNotice.ShowNotice(339);
        }
    }

}
