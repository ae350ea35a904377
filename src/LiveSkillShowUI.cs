/*
 * Scroll-list entry that shows a LiveSkillInfo's name. When its learn button is clicked, it passes
 * the entry's data to actionClickLearnSkill. Widgets are found under the child "skill" once in
 * OnInit.
 */
using UnityEngine;
using System;

public class LiveSkillShowUI : BetterScrollObject {

    public Action<LiveSkillInfo> actionClickLearnSkill;

    Transform mTrSkill;

    UILabel mLabName;
    UILabel mLabLevel;

    protected override void OnInit() {
        mTrSkill = transform.Find("skill");
        mLabName = mTrSkill.Find("name").GetComponent<UILabel>();
        mLabLevel = mTrSkill.Find("level").GetComponent<UILabel>();
    }

    LiveSkillInfo nowSkillInfo {
        get {
            if (Data != null) {
                return (LiveSkillInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange() {
        RefreshUI();
    }

    public void RefreshUI() {
        //BtterScrollView里有Data数据
        LiveSkillInfo data = nowSkillInfo;

        // With no data, the name label keeps the text from whatever item it showed before.
        if (data != null) {
            //将数据的显示到相应控件
            mLabName.text = data.name;
        }
    }

    public void OnClickLearnSkill() {
        //BtterScrollView里有Data数据
        LiveSkillInfo data = nowSkillInfo;

        // Clicks are ignored when there is no data or no listener.
        if (data != null && actionClickLearnSkill != null) {
            actionClickLearnSkill(data);
        }
    }
}
