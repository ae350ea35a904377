/*
 * Draws one slot in the list of partners set to hang up and handles clicks on it. A slot with a
 * partner shows that partner. A slot without one is classed by its zero-based index (CurIndex - 1)
 * against levelOpenCount and hangPetBuyCount: it is open and empty, locked until a team level, or
 * locked until bought. OnClickPartner uses the same split to choose between removing the partner,
 * buying a slot, or invoking actionClickPartner.
 */
using UnityEngine;
using DraviLix;

public class PartnerHangUpUI : BetterScrollObject
{
    public System.Action actionClickPartner;

    public Transform mTrPartner;
    public UISprite mSprRare;               //稀有度
    public UILabel mLabLevel;               //等级
    public UISprite mSprIcon;               //图标
    public Transform mTrLock;               //锁
    public Transform mTrLimitLevel;         //等级限制
    public UILabel mLabOpenLevel;           //开启所需等级
    public Transform mTrLimitOpen;          //开启限制
    public Transform mTrEmpty;              //空
    public UISlider mSiExp;                 //经验条

    protected override void OnInit()
    {
    }

    /// <summary>
    /// Data cast to a partner, or null when the slot has no data.
    /// </summary>
    public PartnerInfo nowPartnerInfo
    {
        get
        {
            if (Data != null)
            {
                return (PartnerInfo)Data;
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
        int index = CurIndex - 1;

        if (index < -1)
        {
            return;
        }
        PartnerInfo pInfo = nowPartnerInfo;
        if (pInfo != null)
        {
            Utils.SetActive(mTrPartner, true);
            Utils.SetActive(mTrLock, false);
            Utils.SetActive(mTrEmpty, false);

            mLabLevel.text = pInfo.showTownLevel.ToString();
            mLabLevel.color = GameUtils.GetQualityColor(pInfo.QulityCount);
            mSprRare.spriteName = pInfo.qualityIcon;
            Utils.SetActive(mSprRare, !pInfo.isMasterPartner);
            mSprIcon.spriteName = pInfo.icon;
            mSiExp.value = pInfo.expRate;
        }
        else
        {
            Utils.SetActive(mTrPartner, false);
            int freeNum = HangUpManager.Instance.levelOpenCount;
            int buyNum = MyTeamInfo.Instance.hangPetBuyCount;
            // Slots below openNum are usable. Example: freeNum 2 and buyNum 1 give openNum 3, so
            // indexes 0 to 2 are empty slots.
            int openNum = freeNum + buyNum;

            if (index < openNum)
            {
                Utils.SetActive(mTrLock, false);
                Utils.SetActive(mTrEmpty, true);
            }
            else
            {
                Utils.SetActive(mTrEmpty, false);
                Utils.SetActive(mTrLock, true);

                // Locked slots are split into level-locked and buy-locked. Example:
                // freePartnerHangUpNum 4 and freeNum 2 make the first 2 locked slots (indexes 3
                // and 4) level-locked; index 3 reads HangUpLevelPetData id 2 + 0 + 1 = 3. Index 5
                // gives 2, which is not below 2, so it shows the open limit instead.
                int buyLockIndex = index - openNum;
                if (buyLockIndex < HangUpManager.Instance.freePartnerHangUpNum - freeNum)
                {
                    HangUpLevelPetData levelPetData = LoaderManager.Instance.GetConfigData<HangUpLevelPetData>(freeNum + buyLockIndex + 1);
                    Utils.SetActive(mTrLimitLevel, true);
                    mLabOpenLevel.text = LanguageManager.Instance.GetLanguage(15, levelPetData.needLevel.ToString());
                    Utils.SetActive(mTrLimitOpen, false);
                }
                else
                {
                    Utils.SetActive(mTrLimitLevel, false);
                    Utils.SetActive(mTrLimitOpen, true);
                }
            }
        }
    }

    public void OnClickPartner()
    {
        PartnerInfo pInfo = nowPartnerInfo;
        if (pInfo != null)
        {
            MsgManager.Instance.SendHangSetPetReq(pInfo.id, false);
        }
        else
        {
            int index = CurIndex - 1;
            int freeNum = HangUpManager.Instance.levelOpenCount;
            int buyNum = MyTeamInfo.Instance.hangPetBuyCount;
            // This start index is one past openNum, and the threshold below also has one
            // subtracted, so the test matches RefreshUI's split. Example, with the numbers above:
            // index 5 gives 5 - 4 = 1 >= 4 - 2 - 1 = 1, so it buys; index 3 gives -1, so it falls
            // through.
            int buyLockStartIndex = freeNum + buyNum + 1;

            int buyLockIndex = index - buyLockStartIndex;

            if (buyLockIndex >= HangUpManager.Instance.freePartnerHangUpNum - freeNum - 1)
            {
                // The next purchase's config id is hangPetBuyCount + 1. If there is no entry for
                // it, notice 170 shows and nothing is bought.
                HangUpBuyPetData data = LoaderManager.Instance.GetConfigData<HangUpBuyPetData>(MyTeamInfo.Instance.hangPetBuyCount + 1);
                if (data == null)
                {
                    GameNotice.ShowNotice(170);
                    return;
                }

                GameNotice.ShowNotice(171, delegate(object param) 
                {
                    // The money check runs inside the confirm callback, so it uses the amount at
                    // the moment the player confirms.
                    if (!GameUtils.hasEnoughMoney((ShopCostType)data.type, data.needMoney))
                    {
                        return;
                    }
                    HangBuyPetReq req = new HangBuyPetReq();
                    NetworkManager.Instance.SendMsgToServer<HangBuyPetReq>(req);
                }, null, null, data.needMoney.ToString(), GameUtils.GetShopCostTypeStringNmae((ShopCostType)data.type));
            }
            else if (actionClickPartner != null)
            {
                actionClickPartner();
            }
        }
    }
}
