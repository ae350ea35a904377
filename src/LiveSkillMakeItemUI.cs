/*
 * Entry in a make list showing one BagObjectInfo for a live skill. The owner supplies the current
 * skill through onGetLiveSkillInfo and the selected item through onGetBagObjectInfo. Both
 * delegates are called on every refresh, so they must be set before data is assigned. The entry
 * shows the item level once the skill level reaches the item's combine level, and a lock
 * otherwise. It marks itself selected when its configID equals the selected item's.
 */
using UnityEngine;

public class LiveSkillMakeItemUI : BetterScrollObject {

    public GetBagObjectInfo onGetBagObjectInfo;
    public System.Action<BagObjectInfo> actionGetBagObjectInfo;
    public GetLiveSkillInfo onGetLiveSkillInfo;

    public UISprite mSprIcon;
    public UILabel mLabLevel;
    public Transform mTrSelect;
    public Transform mTrLock;

    BagObjectInfo clickBagObjectInfo;

    LiveSkillInfo mLiveSkillInfo;

    protected override void OnInit() {
        
    }

    public BagObjectInfo nowBagObjectInfo {
        get {
            if (Data != null) {
                return (BagObjectInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange() {
        RefreshUI();
    }

    public void RefreshUI() {
        BagObjectInfo data = nowBagObjectInfo;
        // Called even when data is null, and it throws if the delegate is unset.
        mLiveSkillInfo = onGetLiveSkillInfo();
        if (data != null) {
            int level = mLiveSkillInfo.GetItemCombinLevel(data);
            // Skill level 3 against combine level 5 shows the lock. Skill level 5 hides the lock
            // and shows "Lv." plus showLevel.
            if (mLiveSkillInfo.level >= level) {
                Utils.SetActive(mTrLock, false);
                Utils.SetActive(mLabLevel, true);
                mLabLevel.text = "Lv." + data.showLevel;
            } else {
                Utils.SetActive(mLabLevel, false);
                Utils.SetActive(mTrLock, true);
            }
            GameUtils.SetBagItemIcon(mSprIcon, data);

        }
        RefreshSelect();
    }

    void RefreshSelect() {
        clickBagObjectInfo = onGetBagObjectInfo();
        // When either side is null, the select marker keeps its previous state.
        if(nowBagObjectInfo == null || clickBagObjectInfo == null) {
            return;
        }
        // Matching uses configID, so different bag entries with the same config are all marked.
        if (clickBagObjectInfo.configID == nowBagObjectInfo.configID) {
            Utils.SetActive(mTrSelect, true);
        } else {
            Utils.SetActive(mTrSelect, false);
        }
    }

    public void OnClickItem() {
        BagObjectInfo data = nowBagObjectInfo;
        if (data != null && actionGetBagObjectInfo != null) {
            actionGetBagObjectInfo(data);
        }
    }

}
