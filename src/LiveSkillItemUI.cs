/*
 * Scroll-list entry for one LiveSkillInfo. It finds its child widgets once in OnInit and forwards
 * clicks to its owner through actionClickSkill. actionIsSelect is a public hook the owner may set.
 */
using UnityEngine;
using System;

public class LiveSkillItemUI : BetterScrollObject {

    public Action<LiveSkillInfo> actionClickSkill;
    public Func<LiveSkillInfo, bool> actionIsSelect;
    UISprite mSprIcon;
    UILabel mLabName;
    UILabel mLabLevel;
    Transform mTrMaster;
    UISprite mSprSelct;
    
    /// <summary>
    /// 每个item在Awake时会调用一次
    /// </summary>
    protected override void OnInit() {
        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mLabLevel = transform.Find("level").GetComponent<UILabel>();
        mTrMaster = transform.Find("master");
        mSprSelct = transform.Find("select").GetComponent<UISprite>();
    }

    /// <summary>
    /// Null when no data is assigned. Otherwise Data is cast, which throws for another type.
    /// </summary>
    LiveSkillInfo nowInfo {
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
    }

    public void OnClickSkill() {
        // nowInfo is null when no data is assigned, so the listener can receive null.
        if (actionClickSkill != null) {
            actionClickSkill(nowInfo);
        }
    }

}
