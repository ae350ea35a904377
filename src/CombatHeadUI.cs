/*
 * Draws a combatant's head icon, level, HP and MP bars and an arrow flag, fed from either of two
 * sources. SetPartnerCtrl binds a live combat controller and redraws the bars on its HP and MP
 * events. SetPartnerInfo binds a team partner and follows its skill, skill-level and attribute
 * events. Each setter unsubscribes from the object it replaces before subscribing to the new one,
 * and passing null hides the button. The arrow follows the bound partner info when there is one,
 * and otherwise the info the controller path resolved.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DraviLix;

/// <summary>
/// 战斗头像
/// </summary>
public class CombatHeadUI : MonoBehaviour
{

    /// <summary>
    /// 按钮UI
    /// </summary>
    public Transform mTr;
    public Transform mTrP;
    public UISprite mSprIcon;
    public UITexture mTexIcon;
    public Transform mTrArrow;
    public UILabel mLabLevel;
    public UISlider mSliHp;
    public UISlider mSliMp;

    WinCtrl mWinCtrl;
    /// <summary>
    /// Partner info resolved by SetPartnerCtrl; UpdateArrowInfo falls back to it when no partner
    /// info is bound.
    /// </summary>
    PartnerInfo mTempinfo;
    PartnerInfo mPartnerInfo;
    public void SetPartnerCtrl(WinCtrl _wc)
    {
        // Unsubscribing first keeps repeated calls from stacking handlers on the same controller.
        if (mWinCtrl != null)
        {
            mWinCtrl.actionHpChange -= OnHpChange;
            mWinCtrl.actionMpChange -= OnMpChange;
        }

        mWinCtrl = _wc;

        if (mWinCtrl != null)
        {
            mWinCtrl.actionHpChange += OnHpChange;
            mWinCtrl.actionMpChange += OnMpChange;
        }

        if (mWinCtrl != null)
        {
            Utils.SetActive(mTr, true);
            // The icon source is chosen in order. First comes the team partner with the player's
            // id, then the master partner for the master or the first combat partner otherwise.
            // Last come the controller's own icon and level in the maximum-quality colour.
            PartnerInfo info = MyTeamInfo.Instance.GetPartnerInfo(_wc.winPlayer.id);
            if (info != null)
            {
                mTempinfo = info;
                GameUtils.SetPlayerIcon(mSprIcon, mTexIcon, info.id, info.icon, info.nowIconUrl);
                mLabLevel.text = info.showTownLevel.ToString();
                mLabLevel.color = GameUtils.GetQualityColor(info.QulityCount);
                RefreshFlag(info);
            }
            else
            {
                PartnerInfo pi;
                if (mWinCtrl.winPlayer.isMaster)
                {
                    pi = MyTeamInfo.Instance.masterPartner;
                }
                else
                {
                    pi = MyTeamInfo.Instance.GetFirstCombatPartner();
                }
                if (pi != null)
                {
                    mTempinfo = pi;
                    GameUtils.SetPlayerIcon(mSprIcon, mTexIcon, pi.id, pi.icon, pi.nowIconUrl);
                    mLabLevel.text = pi.showTownLevel.ToString();
                    mLabLevel.color = GameUtils.GetQualityColor(pi.QulityCount);
                }
                else
                {
                    mTempinfo = null;
                    mSprIcon.spriteName = mWinCtrl.info.icon;
                    mLabLevel.text = mWinCtrl.info.level.ToString();
                    mLabLevel.color = GameUtils.GetQualityColor(GameParamData.Instance.maxQuality);
                }
                // RefreshFlag leaves the arrow as it is when no partner was found.
                RefreshFlag(pi);
            }
            RefreshHp();
            RefreshMp();
        }
        else
        {
            mTempinfo = null;
            Utils.SetActive(mTr, false);
        }
    }

    /// <summary>
    /// Hands the shown texture back to the loader by name and drops the reference, so a later icon
    /// starts from no texture.
    /// </summary>
    public void Revert()
    {
        //去除之前的图片引用
        if (mTexIcon.mainTexture != null)
        {
            //图片 回收
            LoaderManager.Instance.RemoveUITexture(mTexIcon.mainTexture.name);
            mTexIcon.mainTexture = null;
        }
    }

    private void RefreshFlag(PartnerInfo _info)
    {
        if (_info != null)
        {
            Utils.SetActive(mTrArrow, _info.canShowIconFlag());
        }
    }

    private void UpdateArrowInfo()
    {
        if (mPartnerInfo != null)
        {
            // A bound partner info takes precedence over the one SetPartnerCtrl resolved.
            Utils.SetActive(mTrArrow, mPartnerInfo.canShowIconFlag());
        }
        else if (mTempinfo != null)
        {
            Utils.SetActive(mTrArrow, mTempinfo.canShowIconFlag());
        }
    }

    public void SetFalseActive()
    {
        UpdateArrowInfo();
    }

    private void RefreshHp()
    {
        if (mWinCtrl != null)
        {
            // The float maximum keeps the divisor at least 1 and the division in floating point.
            // For example, HP 30 of 120 gives 0.25, and a max of 0 divides by 1.
            mSliHp.value = mWinCtrl.hp / System.Math.Max(1f, mWinCtrl.maxHp);

            if (mWinCtrl.isDie)
            {
                // A dead combatant's icon is tinted black; any other state restores white.
                mSprIcon.color = Color.black;
            }
            else
            {
                mSprIcon.color = Color.white;
            }
        }

    }

    private void RefreshMp()
    {
        if (mWinCtrl != null)
        {
            mSliMp.value = mWinCtrl.mp / System.Math.Max(1f, mWinCtrl.maxMp);
        }

    }

    private void OnHpChange(int _old, int _new)
    {
        RefreshHp();
    }

    private void OnMpChange(int _old, int _new)
    {
        RefreshMp();
    }

    //设置信息

    public void SetPartnerInfo(PartnerInfo _info)
    {
        // Uses the same unsubscribe-then-subscribe order as SetPartnerCtrl.
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionSkillChange -= OnSkillChange;
            mPartnerInfo.actionSkillLevelChange -= OnSkillLevelChange;
            mPartnerInfo.actionAttributeChange -= OnAttributeChange;
        }

        mPartnerInfo = _info;

        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionSkillChange += OnSkillChange;
            mPartnerInfo.actionSkillLevelChange += OnSkillLevelChange;
            mPartnerInfo.actionAttributeChange += OnAttributeChange;
        }

        if (mPartnerInfo != null)
        {
            Utils.SetActive(mTr, true);
            GameUtils.SetPlayerIcon(mSprIcon, mTexIcon, mPartnerInfo.id, mPartnerInfo.icon, mPartnerInfo.nowIconUrl);
            mLabLevel.text = mPartnerInfo.showTownLevel.ToString();
            mLabLevel.color = GameUtils.GetQualityColor(mPartnerInfo.QulityCount);
            RefreshInfoHp();
            RefreshInfoMp();
            UpdateArrowInfo();
        }
        else
        {
            // Clearing the resolved info too leaves UpdateArrowInfo with nothing to follow.
            mTempinfo = null;
            Utils.SetActive(mTr, false);
        }
    }

    private void OnSkillChange(SkillInfo _old, SkillInfo _new)
    {
        UpdateArrowInfo();
    }

    private void OnSkillLevelChange(SkillInfo _sk)
    {
        UpdateArrowInfo();
    }

    private void OnAttributeChange(WinAttributeType _attr, int _old, int _new)
    {
        // Level updates the label, HP and MP update the bars, and free points update the arrow;
        // other attributes are ignored.
        switch (_attr)
        {
            case WinAttributeType.level:
                mLabLevel.text = mPartnerInfo.showTownLevel.ToString();
                break;
            

            case WinAttributeType.hp:
                RefreshInfoHp();
                break;
            

            case WinAttributeType.mp:
                RefreshInfoMp();
                break;
            
            case WinAttributeType.free_point:
                UpdateArrowInfo();

                break;
            default:
                break;
        }
    }

    private void RefreshInfoHp()
    {
        if (mPartnerInfo != null)
        {
            mSliHp.value = mPartnerInfo.hp / System.Math.Max(1f, mPartnerInfo.maxHp);
        }
    }

    private void RefreshInfoMp()
    {
        if (mPartnerInfo != null)
        {
            mSliMp.value = mPartnerInfo.mp / System.Math.Max(1f, mPartnerInfo.maxMp);
        }
    }

}
