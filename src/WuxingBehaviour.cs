using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows an element (wuxing) make-up: WuXingData.wuxingShow holds one share per element, comma
/// separated; element i is shown by sprite i of mListSprWuxing, visible only when its share is
/// above zero and filled by its part of the whole. mLabName, when set, shows the element's name.
/// A partner shows its own element; a pet card shows the element it gives.
/// </summary>
public class WuxingBehaviour : MonoBehaviour
{
    public List<UISprite> mListSprWuxing = new List<UISprite>();
    public UILabel mLabName;

    public void SetPartnerInfo(PartnerInfo _info)
    {
        SetPartnerWuxingId(_info != null ? _info.wuXingID : 0);
    }

    public void SetPartnerWuxingId(int _wuxingID)
    {
        WuXingData data = _wuxingID > 0 ? LoaderManager.Instance.GetConfigData<WuXingData>(_wuxingID) : null;
        List<int> shares = data != null ? Utils.GetIntListByComma(data.wuxingShow) : null;
        if (shares == null)
        {
            shares = new List<int>();
        }

        int sum = 0;
        for (int i = 0; i < shares.Count; ++i)
        {
            if (shares[i] > 0)
            {
                sum += shares[i];
            }
        }

        for (int i = 0; i < mListSprWuxing.Count; ++i)
        {
            UISprite spr = mListSprWuxing[i];
            if (spr == null)
            {
                continue;
            }
            int share = i < shares.Count ? shares[i] : 0;
            bool show = share > 0 && sum > 0;
            Utils.SetActive(spr, show);
            if (show)
            {
                spr.fillAmount = (float)share / sum;
            }
        }

        if (mLabName != null)
        {
            mLabName.text = data != null ? LanguageManager.Instance.GetLanguage(data.nameLid) : string.Empty;
        }
    }
}
