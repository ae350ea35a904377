/*
 * Shows one level gift row: the required level, up to four reward slots, and a claim button that
 * is greyed while the master partner's level is below the requirement. Rewards are the award's
 * items followed by its partners, each as a bag object handed to a LevelGiftUI slot. Claiming
 * checks the gift's bit in the team's level_gift_award flags and sends a request only if that bit
 * is clear.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class LevelGiftItemUI : BetterScrollObject
{
    public UILabel mLabInfo;
    public UIGrid mGirdItem;
    public GameObject mGoItemUI;
    public Transform mTrGet;
    public BoxCollider mBoxColGet;
    public UILabel mLabGet;

    private List<LevelGiftUI> mListFinalItemUI = new List<LevelGiftUI>();

    protected override void OnInit()
    {
        // Reuses children named ui0 to ui3 under the grid and clones the template for any that are
        // missing, so mListFinalItemUI holds four slot entries in order.
        for (int i = 0; i < 4; i++)
        {
            Transform _tr = mGirdItem.transform.Find("ui" + i);
            if (_tr == null)
            {
                GameObject _go = Instantiate(mGoItemUI) as GameObject;
                Utils.SetTransParent(_go, mGirdItem.transform);
                _tr = _go.transform;
            }
            LevelGiftUI _partnerItemUi = _tr.GetComponent<LevelGiftUI>();
            mListFinalItemUI.Add(_partnerItemUi);
        }
    }

    private LevelGiftData nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (LevelGiftData)Data;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        if (nowInfo == null)
        {
            return;
        }
        string levelstr = GameUtils.GetNoCareerShowLevel(nowInfo.needLevel);
        mLabInfo.text = levelstr;
        GameUtils.SetGreyBtn(mTrGet, (MyTeamInfo.Instance.masterPartner.level < nowInfo.needLevel) , true);
        AwardInfo _awardInfo = AwardInfo.NewAwardInfo(nowInfo.AwardId);
        List<BagObjectInfo> _listObj = _awardInfo.awardItemList;
        // Partners are appended after the items, so they fill the slots that follow; rewards past
        // the fourth have no slot.
        for (int i = 0; i < _awardInfo.awardParterList.Count; i++)
        {
            BagPartnerInfo _bagPartnerInfo = BagPartnerInfo.NewBagPartnerInfo(_awardInfo.awardParterList[i].configID, 0L);
            _listObj.Add(_bagPartnerInfo);
        }
        for (int i = 0; i < mListFinalItemUI.Count; i++)
        {
            if (i < _listObj.Count)
            {
                mListFinalItemUI[i].SetItem(_listObj[i], _listObj[i].count);
            }
            else
            {
                // Empty slots are passed null, which LevelGiftUI shows as an empty slot.
                mListFinalItemUI[i].SetItem(null, 1);
            }
        }
    }

    public void OnClickAward()
    {
        LevelGiftData _info =  nowInfo;
        if ( _info != null )
        {
            int _flag =  MyTeamInfo.Instance.GetTeamAttribute(TeamAttribute.level_gift_award);
            // Each gift id has one bit. Id 3 tests mask 8, so with flags 10 (binary 1010) the gift
            // counts as claimed and nothing is sent.
            if( (_flag & (1 << _info.id) ) == 0)
            {
                LevelGiftAwardReq _netData = new LevelGiftAwardReq();
                _netData.giftid = nowInfo.id;
                NetworkManager.Instance.SendMsgToServer(_netData);
            }
        }
    }
}
