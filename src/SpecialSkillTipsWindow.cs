/*
 * A tip window for one mount skill id. It shows the skill's name and description, then two icon
 * rows listing the equipment pieces and mounts that carry the skill, each with owned and required
 * counts. Each row reuses children named "ui0", "ui1" and so on, cloned from `mGoUI` as needed,
 * and hides the leftovers. Afterwards the background is shrunk to fit the rows in use. The id is
 * the only window parameter and is resolved to `MountSkillData` when set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class SpecialSkillTipsWindow : MyWindow
{
    public UIGrid mMainGrid;
	public UILabel mLabName;
	public UILabel mLabDes;

	public Transform mTrEquip;
	public Transform mTrMount;

	public UISprite mSprBk;
	public Transform tr;

	public GameObject mGoUI;

	private float initWidth;
	private float initHeight;

	int id;
	MountSkillData skilldata;

	public UIGrid mGridEquip;
	private int equipCount;

	public UIGrid mGridMount;
	private int mountCount;

	private List<SpecialSkillTipsUI> mListEquipUI = new List<SpecialSkillTipsUI>();

	protected override void OnInitWindow()
	{
		// Base sizes are captured once; each open subtracts from them, so repeated opens don't
		// shrink the background further.
		initWidth = mSprBk.width;
		initHeight = mSprBk.height;
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>()
        {
            id
        };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        id = (int)_params[0];
		skilldata = LoaderManager.Instance.GetConfigData<MountSkillData>(id);
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // With no config for the id, the window keeps whatever it last showed.
        if (skilldata == null)
        {
            return;
        }
		RefreshInfo();
		SetEquip();
		SetMount();
		Utils.SetActive(mTrEquip, equipCount > 0);
		Utils.SetActive(mTrMount, mountCount > 0);

		mMainGrid.Reposition();
		int maxCount =0;
		// The background is sized for the longer row, but never fewer than 3 cells, counting down
		// from 6 cells. Example: 2 equip and 4 mount icons give max 4, so width = initWidth - 2 *
		// cellWidth. Rows longer than 6 make it wider than the base.
		maxCount = Mathf.Max(Math.Max(equipCount, mountCount), 3);
		mSprBk.width = (int)(initWidth - (6 - maxCount) * mGridEquip.cellWidth);

        // Each empty section removes one `mMainGrid` row height. `tr` is then lowered by half the
        // removed height. Example: one empty section and a cellHeight of 100 give initHeight - 100
        // and y = -50.
        int hideCount = 0;
        if (equipCount == 0)
        {
            hideCount++;
        }
        if (mountCount == 0)
        {
            hideCount++;
        }
		mSprBk.height = (int)(initHeight - hideCount * mMainGrid.cellHeight);
		Utils.SetLocalPositionY(tr, - (initHeight - mSprBk.height) / 2f);
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
    }

	public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SpecialSkillTipsWindow>();
    }

	private void RefreshInfo()
	{
		mLabName.text = GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(skilldata.nameLid), skilldata.quality);
		mLabDes.text = LanguageManager.Instance.GetLanguage(skilldata.desLid);
	}

    private void RefreshCount() 
	{
    }

	private void OnClickIcon(string str, Transform tr)
	{
		// The tip opens 40 units above the clicked icon, placed relative to this window; an empty
		// string opens nothing.
		if(string.IsNullOrEmpty(str)) {
			return;
		}
		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() {
			Utils.GetOffPosition(tr.transform, transform) + new Vector3(0, 40, 0),
			str
		});
	}

	private void OnInitEquip()
	{
    }

    private void SetEquip()
    {
		EquipType equiptype = EquipType.weapon;
		string showType = "item";
		int subType = 0;
		string iconString = string.Empty;
		int count = 0;
		equipCount = 0;
		// A career type of 0 is treated as 7. `equipSkill` is indexed by type - 1, so type 3 reads
		// `equipSkill[2]`. An out-of-range type adds no equipment icons.
		int type = MyTeamInfo.Instance.masterPartner.GetCareerData().type;
		if(type == 0) {
			type = 7;
		}
		if(type - 1 >= skilldata.equipSkill.Count || type - 1 < 0) {
			return;
		}

		// Entries are semicolon-separated; each holds comma-separated equip type, subtype, icon
		// name and required count. Entries with fewer than four fields are skipped.
		string[] masterEquipSkill = skilldata.equipSkill[type - 1].Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
		for(int j = 0; j < masterEquipSkill.Length; j ++) {
			string[] strs = masterEquipSkill[j].Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
			if(strs.Length >= 4) {
				equiptype = (EquipType)int.Parse(strs[0]);
				subType = int.Parse(strs[1]);
				iconString = strs[2];
				count = int.Parse(strs[3]);
			} else {
				continue;
			}
			SpecialSkillTipsUI ui;
			// Looks up an existing child by index name before cloning, so icons are reused across
			// opens.
			Transform tr = mGridEquip.transform.Find("ui" + equipCount);
			if(tr == null) {
				GameObject go = (GameObject)GameObject.Instantiate(mGoUI);
				go.name = "ui" + equipCount;
				Utils.SetTransParent(go, mGridEquip.transform);
				tr = go.transform;
			}
            Utils.SetActive(tr, true);
            ui = tr.GetComponent<SpecialSkillTipsUI>();
			ui.actionClickIcon = OnClickIcon;
			equipCount ++;
			EquipInfo info = MyTeamInfo.Instance.masterPartner.GetEqip(equiptype);
			if(info != null) {
				// The owned count covers only the piece equipped in that slot with the matching
				// subtype. It counts current special attributes whose positive `skillextra` equals
				// the skill's; an empty slot or another subtype shows 0.
				if(info.subType == subType) {
					List<EquipSpecialInfo> vList = new List<EquipSpecialInfo>();
					int get = 0;
					vList = info.GetSpecialInfoList(EquipInfo.SpecialAttriType.now);
					foreach(EquipSpecialInfo Item in vList) {
						if(Item != null) {
							if(Item.skillextra > 0 && Item.skillextra == skilldata.skillextra) {
								get ++;
							}
						}
					}
					ui.SetCount(showType, iconString, get, count);
				} else {
					ui.SetCount(showType, iconString, 0, count);
				}
			} else {
				ui.SetCount(showType, iconString, 0, count);
			}
			ui.tipsStr = LanguageManager.Instance.GetEquipSubTypeName(equiptype, subType);
		}
		// Hides leftover children from earlier, longer lists, stopping at the first missing name
		// and never past "ui9".
		for(int i = equipCount; i < 10; i ++) {
			Transform tr = mGridEquip.transform.Find("ui" + i);
			if(tr != null) {
                Utils.SetActive(tr, false);
			} else {
				break;
			}
		}
		mGridEquip.Reposition();
    }

    private void OnInitMount()
    {
    }

    private void SetMount()
    {
		List<MountInfo> vList = MountManager.Instance.GetMountList();
		string showType = "partner";
		int mountid = 0;
		int count = 0;
		string iconString = string.Empty;
		mountCount = 0;
		// Entries are semicolon-separated pairs of mount config id and required count.
		string[] mountSkill = skilldata.mountSkill.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
		for(int j = 0; j < mountSkill.Length; j ++) {
			string[] strs = mountSkill[j].Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
			if(strs.Length >= 2) {
				mountid = int.Parse(strs[0]);
				count = int.Parse(strs[1]);
			} else {
				continue;
			}
			SpecialSkillTipsUI ui;
			Transform tr = mGridMount.transform.Find("ui" + mountCount);
			if(tr == null) {
				GameObject go = (GameObject)GameObject.Instantiate(mGoUI);
				go.name = "ui" + mountCount;
				Utils.SetTransParent(go, mGridMount.transform);
				tr = go.transform;
			}
            Utils.SetActive(tr, true);
            ui = tr.GetComponent<SpecialSkillTipsUI>();
			ui.actionClickIcon = OnClickIcon;
			mountCount ++;
			// If the player has no mount with this id, the item shows zero owned with no icon or tip.
			ui.SetCount(showType, iconString, 0, count, true);
			ui.tipsStr = string.Empty;
			// Every owned mount with the matching config id overwrites the item, so the last match
			// wins. Its icon stays grey unless it is the current mount.
			for(int i = 0; i < vList.Count; i ++) {
				if(vList[i] != null) {
					if(vList[i].configID == mountid) {
						MountInfo info = MountManager.Instance.GetNowMount();
						int get = 0;
						List<MountSkillData> skill = vList[i].GetMountSkillsList();
						foreach(MountSkillData SkillItem in skill) {
							if(SkillItem != null) {
								if(SkillItem.skillextra == skilldata.skillextra) {
									get ++;
								}
							}
						}
						ui.SetCount(showType, vList[i].icon, get, count, info == vList[i] ? false : true);
						ui.tipsStr = vList[i].name;
					}
				}
			}
		}
		for(int i = mountCount; i < 10; i ++) {
			Transform tr = mGridMount.transform.Find("ui" + i);
			if(tr != null) {
                Utils.SetActive(tr, false);
			} else {
				break;
			}
		}
		mGridMount.Reposition();
    }
}
