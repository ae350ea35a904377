/*
 * Shows a mount skill's icon and a count of its matches. The count covers `skillextra` values
 * gathered from the current mount's skills and from the special attributes on every equipped piece
 * of the master partner. Clicking passes the skill id of the last `Refresh` to `actionOnClick`.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpecialSkillUI : MonoBehaviour
{
	public Action<int> actionOnClick;
	public UISprite mSprIcon;
	public UILabel num;

	private int skillid;

	private void Awake()
	{
	}

	public void Refresh(int id)
	{
		// Mount skill values are added without a positive check, while equipment values must be
		// above 0.
		skillid = id;
		List<int> dic = new List<int>();
		MountInfo minfo = MountManager.Instance.GetNowMount();
		if(minfo != null) {
			List<MountSkillData> mountinfo = minfo.GetMountSkillsList();
			foreach(MountSkillData m_item in mountinfo) {
				if(m_item != null) {
					dic.Add(m_item.skillextra);
				}
			}
		}
		
		List<EquipSpecialInfo> _equipinfo = new List<EquipSpecialInfo>();
		foreach(DraviLix.EquipType _equiptype in Enum.GetValues(typeof(DraviLix.EquipType))) {
			EquipInfo info = MyTeamInfo.Instance.masterPartner.GetEqip(_equiptype);
			if(info == null) {
				continue;
			}
			_equipinfo = info.GetSpecialInfoList(EquipInfo.SpecialAttriType.now);
			foreach(EquipSpecialInfo Item in _equipinfo) {
				if(Item != null) {
					if(Item.skillextra > 0) {
						dic.Add(Item.skillextra);
					}
				}
			}
		}
		// With no config for the id, the icon and the count keep their previous values.
		MountSkillData skill = LoaderManager.Instance.GetConfigData<MountSkillData>(skillid);
		if(skill == null) {
			return;
		}

		mSprIcon.spriteName = skill.icon;
		// Collected values are compared with the skill id itself. Example: id 12 with values {12,
		// 5, 12} shows "2".
		num.text = dic.FindAll((int a) => { return a == skillid; }).Count.ToString();
	}

    public void OnClick()
    {
        if (actionOnClick != null)
        {
            actionOnClick(skillid);
        }
    }
}
