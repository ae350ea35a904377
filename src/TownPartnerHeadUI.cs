/*
 * Shows a partner's head in town (icon, level in quality colour, hp and mp bars, and an arrow) and
 * keeps it current through the partner's change events. SetPartnerInfo moves the four
 * subscriptions from the previous partner to the new one, so only the current partner can redraw
 * this head, and passing null hides the root. Revert releases the loaded icon texture by name.
 */
using UnityEngine;
using DraviLix;

public class TownPartnerHeadUI : MonoBehaviour {
    public Transform mTr;
    public UISprite mSprIcon;
    public UITexture mTexIcon;
    public UISprite mSprIconBk;
    public Transform mTrArrow;
    public UILabel mLabLevel;
    public UISlider mSliHp;
    public UISlider mSliMp;

    PartnerInfo mPartnerInfo = null;

    PetRareUI rareui;

    public void SetPartnerInfo(PartnerInfo _partner) {
        // The old partner is unsubscribed first so its later events cannot redraw a head that now
        // shows someone else; its rare effect is also reverted.
        if(mPartnerInfo != null) {
            mPartnerInfo.actionAttributeChange -= OnAttributeChange;
            mPartnerInfo.actionUpdateAttribute -= OnUpdateAttribute;
            mPartnerInfo.actionSkillChange -= OnSkillChange;
            mPartnerInfo.actionSkillLevelChange -= OnSkillLevelChange;
            if(rareui != null)
                rareui.ReverEffect();
        }
        mPartnerInfo = _partner;
        if(mPartnerInfo != null) {
            mPartnerInfo.actionAttributeChange += OnAttributeChange;
            mPartnerInfo.actionUpdateAttribute += OnUpdateAttribute;
            mPartnerInfo.actionSkillChange += OnSkillChange;
            mPartnerInfo.actionSkillLevelChange += OnSkillLevelChange;

            Utils.SetActive(mTr, true);
            GameUtils.SetPlayerIcon(mSprIcon, mTexIcon, _partner.id, _partner.icon, _partner.nowIconUrl);
            // The rare overlay is created once and reused. It shows only for non-master partners
            // with HasMallSkill and sits one depth above the icon.
            if(!_partner.isMasterPartner && _partner.HasMallSkill) {
                if(rareui == null)
                    rareui = GameUtils.GetPetRareUI(mSprIcon.transform);
                rareui.Refresh(mSprIcon.width, mSprIcon.height, mSprIcon.depth + 1);
                Utils.SetActive(rareui.transform, true);
            } else {
                if(rareui != null) {
                    rareui.ReverEffect();
                    Utils.SetActive(rareui.transform, false);
                }
            }
            RefreshHp();
            RefreshMp();
            RefreshLevel();
            UpdateArrowInfo();
        } else {
            Utils.SetActive(mTr, false);
        }
    }

    public void Revert() {
        // The texture is released by name through LoaderManager, then the reference is cleared so
        // a second call does nothing.
        if(mTexIcon.mainTexture != null) {
            LoaderManager.Instance.RemoveUITexture(mTexIcon.mainTexture.name);
            mTexIcon.mainTexture = null;
        }
    }

    private void UpdateArrowInfo() {
        if(mPartnerInfo != null) {
            Utils.SetActive(mTrArrow, mPartnerInfo.canShowIconFlag());
        }
    }

    /// <summary>
    /// Only re-checks the arrow; the other parts of the head are left as they are.
    /// </summary>
    public void SetFalseActive() {
        UpdateArrowInfo();
    }

    private void RefreshHp() {
        if(mPartnerInfo != null) {
            // The float cast makes this a fractional ratio, for example hp 30 and maxHp 120 give
            // 0.25. A maxHp of 0 gives infinity or NaN rather than an exception.
            mSliHp.value = (float)mPartnerInfo.hp / mPartnerInfo.maxHp;
        }
    }

    private void RefreshMp() {
        if(mPartnerInfo != null) {
            mSliMp.value = (float)mPartnerInfo.mp / mPartnerInfo.maxMp;
        }
    }

    private void RefreshLevel() {
        if(mPartnerInfo != null) {
            mLabLevel.text = mPartnerInfo.showTownLevel.ToString();
            // A master partner takes its colour from the team's town level quality, and its colour
            // stays unchanged when teamInfo is null; other partners use their own QulityCount.
            if(mPartnerInfo.isMasterPartner) {
                if(mPartnerInfo.teamInfo != null) {
                    mLabLevel.color = GameUtils.GetQualityColor(mPartnerInfo.teamInfo.townLevelQulityCount);
                }
            } else {
                mLabLevel.color = GameUtils.GetQualityColor(mPartnerInfo.QulityCount);
            }
        }
    }

    private void OnAttributeChange(WinAttributeType _attr,int _old,int _new) {
        // Only these attributes redraw anything, and career and level share the level refresh;
        // every other attribute is ignored.
        switch(_attr) {
            case WinAttributeType.hp:
                RefreshHp();
                break;
            case WinAttributeType.mp:
                RefreshMp();
                break;
            case WinAttributeType.free_point:
                UpdateArrowInfo();
                break;
            case WinAttributeType.career:
            case WinAttributeType.level:
                RefreshLevel();
                break;
        }
    }

    /// <summary>
    /// A whole-set update refreshes only the bars; level and arrow wait for their own events.
    /// </summary>
    private void OnUpdateAttribute(WinAttributeSet _old,WinAttributeSet _now) {
        RefreshHp();
        RefreshMp();
    }

    private void OnSkillChange(SkillInfo _old,SkillInfo _new) {
        UpdateArrowInfo();
    }

    private void OnSkillLevelChange(SkillInfo _sk) {
        UpdateArrowInfo();
    }
}
