/*
 * Displays one entry of the combat skill list from the ItemSkillOpData in Data; the entry may hold
 * a skill, an item or neither. RefreshUI picks the layout from those parts and greys a skill the
 * fighter lacks MP for, using the WinCtrl fetched through OnGetWinCtrl. Taps and presses go to the
 * callbacks the window sets.
 */
using System;
using UnityEngine;

public class CombatSkillUI : BetterScrollObject {
    public GetWinCtrl OnGetWinCtrl;
    public Action<ItemSkillOpData> actionUseSkill;
    public Action<bool, ItemSkillOpData> actionPressSkillInfo;

    public UILabel mLabName;
    public UISprite mSprIcon;

    public UISprite mSprHeadIcon;

    public UILabel mLabDes;
    public UILabel mLabLevel;
    public Transform mTrBk;
    public Transform mTrNoteSkillFlag;
    private WinCtrl mWinCtrl;


    protected override void OnInit() {
        UIEventListener listener = UIEventListener.Get(mTrBk.gameObject);
        listener.onPress = OnPressShowTips;
    }

    private ItemSkillOpData nowItemSkillOpData {
        get {
            if (Data != null) {
                return (ItemSkillOpData)Data;
            }
            // Returning an empty placeholder instead of null lets callers read skillinfo and
            // iteminfo without a null check; the placeholder renders as the default entry.
            return new ItemSkillOpData(null, null);
        }
    }

    protected override void OnChange() {
        RefreshUI();
    }

    private bool IsEngouhMp(ItemSkillOpData _data) {
        // OnGetWinCtrl must be assigned before the first refresh, because invoking a null delegate
        // throws.
        mWinCtrl = OnGetWinCtrl();
        if (mWinCtrl != null) {

            // Equal MP is enough: mp 30 against costMp 30 returns true, so the icon is not greyed.
            if (mWinCtrl.mp >= _data.skillinfo.costMp) {
                return true;

            }

            return false;
        }

        return false;
    }


    public void RefreshUI() {
        ItemSkillOpData itemOpSkill = nowItemSkillOpData;

        if (itemOpSkill.skillinfo != null) {

            mLabName.text = itemOpSkill.skillinfo.name;
            mSprIcon.SetAtlasAndSpriteName("skill", itemOpSkill.skillinfo.icon);
            mSprIcon.SetGrey(!IsEngouhMp(itemOpSkill));

            // Base skills hide the level label, though its text is still written below.
            if (itemOpSkill.skillinfo.isBaseSkill == true) {
                Utils.SetActive(mLabLevel, false);
            }
            else {
                Utils.SetActive(mLabLevel, true);
            }
            mLabLevel.text = itemOpSkill.skillinfo.level + string.Empty;
            mLabDes.text = itemOpSkill.skillinfo.GetSimpleDes();

            // The noted-skill flag comes from the record of the fighter now giving commands; a
            // config of zero or less means no noted skill.
            GameRecord.NoteSkillRecord noteSkillRecord = GameRecord.GetRecorNoteSkill(CombatStage.Instance.nowCommandCtrl.winPlayer.id);

            SkillInfo noteSkillInfo = null;
            if (noteSkillRecord != null) {
                noteSkillInfo = noteSkillRecord.config <= 0? null:
                    CombatStage.Instance.nowCommandCtrl.info.GetCombatSkill(noteSkillRecord.config);
            }
            if (noteSkillInfo == null) {
                Utils.SetActive(mTrNoteSkillFlag, false);
            }
            else {
                Utils.SetActive(mTrNoteSkillFlag, itemOpSkill.skillinfo.configID == noteSkillInfo.configID);
            }
        }
        else
        if (itemOpSkill.iteminfo == null) {

            Utils.SetActive(mLabLevel, false);
            mLabDes.text = LanguageManager.Instance.GetLanguage(2357);
            mLabName.text = LanguageManager.Instance.GetLanguage(311);
            mSprIcon.SetGrey(false);
            mSprIcon.SetAtlasAndSpriteName("skill", "dun_icon");
        }

        // This check is separate from the skill branch, so an entry holding both shows the item's
        // name, icon, count and description over the skill's.
        if (itemOpSkill.iteminfo != null) {
            Utils.SetActive(mLabLevel, true);

            mLabName.text = itemOpSkill.iteminfo.name;
            mSprIcon.SetAtlasAndSpriteName("item", itemOpSkill.iteminfo.icon);
            mSprIcon.SetGrey(false);
            mLabLevel.text =  itemOpSkill.iteminfo.count + string.Empty;
            mLabDes.text = itemOpSkill.iteminfo.combatDes;
        }


    }

    public void OnClickUseSkill() {
        if (actionUseSkill != null) {
            actionUseSkill(nowItemSkillOpData);
        }
    }

    public void OnPressShowTips(GameObject _go, bool _press) {
        // A null object is ignored, so the press callback gets no event.
        if (_go == null) {
            return;
        }
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        if (actionPressSkillInfo != null) {
            actionPressSkillInfo(_press, nowItemSkillOpData);
        }
    }
}
