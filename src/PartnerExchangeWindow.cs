/*
 * Shows one partner exchange offer and lets the player choose how many to buy with soul. The
 * window gets its partner and exchange info as parameters, resets the count to 1 on open and fills
 * the labels. Each count button changes mNum and then runs RefreshNum, which clamps it and writes
 * it back into the input box. Exchange sends a request to the server, and the window closes only
 * when HandBookManager raises actionExchangeInfoNumUpdate while it is registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartnerExchangeWindow : MyWindow
{
    private UISprite mSprIcon;                      //图标
    private UILabel mLabIndex;                      //编号
    private UILabel mLabName;                       //名称
    private UILabel mLabRace;                       //种族
    private UILabel mLabWuxing;                     //五行
    private UILabel mLabSkillNum;                   //可领悟技能数量
    private UILabel mLabAmount;                     //可兑换数量
    private UILabel mLabTime;                       //剩余时间
    private UILabel mLabPrice;                      //兑换价格
    private UILabel mLabInput;                      //输入值
    private UIInput mInput;                         //输入框

    private PartnerExchangeInfo mPartnerExchangeInfo;
    private PartnerInfo mPartnerInfo;
    private int mNum;                               //兑换数量

    protected override void OnInitWindow()
    {
        mbIndependent = true;
        Transform tfData = transform.Find("data");
        mSprIcon = tfData.Find("icon").GetComponent<UISprite>();
        mLabIndex = tfData.Find("index").GetComponent<UILabel>();
        mLabName = tfData.Find("name").GetComponent<UILabel>();
        mLabRace = tfData.Find("race").GetComponent<UILabel>();
        mLabWuxing = tfData.Find("wuxing/value").GetComponent<UILabel>();
        mLabSkillNum = tfData.Find("skillnum/value").GetComponent<UILabel>();
        mLabAmount = tfData.Find("amount/value").GetComponent<UILabel>();
        mLabTime = tfData.Find("time/value").GetComponent<UILabel>();
        mLabPrice = tfData.Find("price/value").GetComponent<UILabel>();
        mInput = tfData.Find("input/label").GetComponent<UIInput>();
    }

    protected override List<object> OnGetWndParamList()
    {
        // Same order as OnSetWndParamList reads: partner first, then exchange info.
        return new List<object>() { mPartnerInfo, mPartnerExchangeInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mPartnerInfo = (PartnerInfo)_params[0];
        if (_params.Count > 1)
        {
            mPartnerExchangeInfo = (PartnerExchangeInfo)_params[1];
        }
        else
        {
            mPartnerExchangeInfo = null;

        }
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // Every opening starts from a count of 1 before clamping.
        mNum = 1;

        RefreshAttribute();
        RefreshNum();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        HandBookManager.Instance.actionExchangeInfoNumUpdate += OnPetExchange;
    }

    protected override void OnUnRegister()
    {
        HandBookManager.Instance.actionExchangeInfoNumUpdate -= OnPetExchange;
    }

    protected override void OnUpdate()
    {
    }

    //刷新属性
    void RefreshAttribute()
    {
        mSprIcon.spriteName = mPartnerInfo.icon;
        mLabIndex.text = mPartnerInfo.indexStr;
        mLabName.text = mPartnerInfo.name;
        mLabRace.text = mPartnerInfo.raceName;
        mLabWuxing.text = mPartnerInfo.wuxingName;
        mLabSkillNum.text = mPartnerInfo.maxSkillNum.ToString();
        mLabAmount.text = mPartnerExchangeInfo.leftCountStr;
        mLabTime.text = mPartnerExchangeInfo.leftTimeStr;
        mLabPrice.text = mPartnerExchangeInfo.needSoul.ToString() + LanguageManager.Instance.GetLanguage(366);

    }

    void OnPetExchange(PartnerExchangeInfo _info)
    {
        // Any exchange update event closes the window, whichever offer it was for.
        GameNotice.ShowNotice(297);
        OnClickClose();
    }

    void RefreshNum()
    {
        // First caps the count by affordable soul. Example: soul 100, needSoul 30, mNum 5 needs
        // 150, so mNum becomes 100 / 30 = 3.
        if(MyTeamInfo.Instance.soul < mNum * mPartnerExchangeInfo.needSoul)
        {
            mNum = MyTeamInfo.Instance.soul / mPartnerExchangeInfo.needSoul;
        }

        // Then caps by the remaining count. Because this is an else-if, the floor of 1 below is
        // skipped when this branch runs: with leftCount 0 the count becomes 0. With soul 10 and no
        // limit, the first step gives 0 and the floor raises it to 1.
        if (mPartnerExchangeInfo.hasCountLimit && mNum > mPartnerExchangeInfo.leftCount)
        {
            mNum = mPartnerExchangeInfo.leftCount;
        }
        else if (mNum < 1)
        {
            mNum = 1;
        }

        mInput.value = mNum.ToString();
    }

    public void OnClickAddNum()
    {
        mNum++;
        RefreshNum();
    }

    public void OnClickSubNum()
    {
        mNum--;
        RefreshNum();
    }

    public void OnClickMax()
    {
        // Sets the affordable maximum; RefreshNum then applies the count limit.
        mNum = MyTeamInfo.Instance.soul / mPartnerExchangeInfo.needSoul;

        RefreshNum();
    }

    public void OnClickChange()
    {
        // An empty box or a lone minus sign keeps the previous count; anything else goes to
        // int.Parse.
        if (!string.IsNullOrEmpty(mInput.value) && mInput.value != "-")
        {
            mNum = int.Parse(mInput.value);
        }
        RefreshNum();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PartnerExchangeWindow>();
    }

    public void OnClickExchange()
    {
        if(mPartnerExchangeInfo == null)
        {
            return;
        }

        // Soul is checked again at send time. Because RefreshNum can leave the count at 1 when the
        // player cannot afford even one, this check shows notice 202 instead of sending.
        if (MyTeamInfo.Instance.soul < mPartnerExchangeInfo.needSoul * mNum)
        {
            GameNotice.ShowNotice(202);
            return;
        }

        PetExchangeReq req = new PetExchangeReq();
        req.configid = mPartnerExchangeInfo.configid;
        req.count = mNum;
        NetworkManager.Instance.SendMsgToServer<PetExchangeReq>(req);
    }
}
