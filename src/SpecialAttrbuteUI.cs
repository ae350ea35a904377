/*
 * A row that shows one equipment special attribute, with an optional skill description line and a
 * locked state that shows its text in `mLabDes1`. Clicking the row opens a text tip with
 * `specialInfo.skillDes`.
 */
using UnityEngine;
using DraviLix;

public class SpecialAttrbuteUI : MonoBehaviour
{
    public Transform mTr;
    public UILabel mLabDes;
    public UILabel mLabDes1;
    public UILabel mLabSkillDes;

    public EquipSpecialInfo specialInfo;

	private void Awake()
	{

    }

    public void Show(bool _show)
    {
        Utils.SetActive(mTr, _show);
    }

    /// <summary>
    /// Passing null text hides the whole row; `_isnone` also clears the skill description line.
    /// </summary>
    public void SetAttribute(string _des, bool _isnone = false)
    {
        mLabDes.text = _des;
        if (_isnone == true)
        {
            mLabSkillDes.text = string.Empty;
        }
        Show(_des != null);
    }

    public void DesSetActive(bool _bool)
    {
        Utils.SetActive(mLabDes1,_bool);
    }

    /// <summary>
    /// Locked state: both the attribute and the skill text are cleared, and only the `mLabDes1`
    /// message is shown.
    /// </summary>
    public void SetLockStr(string _str)
    {
        mLabDes.text = string.Empty;
		mLabSkillDes.text = string.Empty;
        Utils.SetActive(mLabDes1, true);
        mLabDes1.text = _str;
    }

    public void SetColor(Color _quality) 
    {
        mLabDes.color = _quality;
    }

    public void SetSkillDes(string _skilldes) 
	{
        // The skill label is optional here, unlike in `SetAttribute` and `SetLockStr`, which write
        // to it directly.
        if (mLabSkillDes != null)
		{
            mLabSkillDes.text = _skilldes;
        }
	}

    public void OnClick()
    {
        // No tip opens when `specialInfo` is unset, is flagged `isAddAttribute`, or has an empty
        // `skillDes`.
        if (specialInfo == null || specialInfo.isAddAttribute == true)
        { 
            return;
        }
        string _text = specialInfo.skillDes;
		if(string.IsNullOrEmpty(_text)) {
			return;
		}
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new System.Collections.Generic.List<object>() {
                Vector3.zero,
                _text
            });
    }
}
