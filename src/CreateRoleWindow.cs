/*
 * Runs the screen shown after login: a summary for an account that already has a role, or the role
 * creator when MyTeamInfo.Instance.id is 0. The creator keeps three choices (sex, partner slot and
 * outfit) in mCurSex, mCurIndex and mClothID. Each click handler updates one of them, reloads the
 * PartnerCreateData row keyed by sex and slot, and calls OnRefreshCreateRole, which redraws the
 * selection marks and has CreateRoleStage show the chosen model. OnClickCreateRole checks the name
 * and sends CreateUserReq; the window closes only when CreateUserAck arrives with a state other
 * than 1.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// 创建角色界面；
/// </summary>
public class CreateRoleWindow : MyWindow
{
    /// <summary>
    /// Handle for one partner slot: its icon sprite and the child shown when it is selected.
    /// </summary>
    private class RoleUI
    {
        Transform mTr;
        public UISprite iconSpr;
        public Transform selectFlag;

        public RoleUI( Transform _tr )
        {
            mTr = _tr;
            iconSpr = _tr.Find("icon").GetComponent<UISprite>();
            selectFlag = _tr.Find("select");
        }
    }

    private Transform mTrStartGame;
    private UILabel mLabName;
    private Transform mTrCreateRole;
    private UIInput mInputUser;

    private Transform mTrPlayerInfo;
    private UILabel mLabID;
    private UILabel mLabLevel;
    private UILabel mLabCareer;
    private UILabel mLabQuality;

    private PartnerCreateData mPartnerData;

    private List<RoleUI> mListRoleUI = new List<RoleUI>();
    private Dictionary<int, Transform> mDicClothes = new Dictionary<int, Transform>();
    private List<Transform> mListSex = new List<Transform>();
    private List<PartnerCreateData> mListPartnerCreateData = new List<PartnerCreateData>();
    private List<int> mListClothes = new List<int>();
    /// <summary>
    /// Current sex, 0 or 1, matching the child names of the sex buttons.
    /// </summary>
    private int mCurSex;
    /// <summary>
    /// The partner slot is 1-based, matching the listener parameter i + 1; config row ids are
    /// mCurSex * GameUtils.createRoleNum + mCurIndex, so if createRoleNum were 3, sex 1 and slot 2
    /// would give row 5.
    /// </summary>
    private int mCurIndex = 1;
    /// <summary>
    /// Index into mListClothes and key into mDicClothes; it stays -1 until the first refresh clamps
    /// it to 0.
    /// </summary>
    private int mClothID = -1;
    protected override void OnInitWindow()
    {
        mTrStartGame = transform.Find("startgame");
        mLabName = mTrStartGame.Find("name").GetComponent<UILabel>();
        mTrPlayerInfo = mTrStartGame.Find("info");
        mLabID = mTrPlayerInfo.Find("id/value").GetComponent<UILabel>();
        mLabLevel = mTrPlayerInfo.Find("level/value").GetComponent<UILabel>();
        mLabCareer = mTrPlayerInfo.Find("career").GetComponent<UILabel>();
        mLabQuality = mTrPlayerInfo.Find("quality").GetComponent<UILabel>();

        mTrCreateRole = transform.Find("createrole");
        mInputUser = mTrCreateRole.Find("user").GetComponent<UIInput>();

        // Both panels start hidden, and OnOpenWindow shows one of them.
        Utils.SetActive(mTrStartGame, false);
        Utils.SetActive(mTrCreateRole, false);
    }

	protected override List<object> OnGetWndParamList ()
	{
		return null;
	}

    protected override void OnSetWndParamList(List<object> _params)
    {
        
    }

    protected override void OnOperateRelatedWindow()
    {

    }
    protected override void OnOpenWindow()
    {
        // An id of 0 means no role exists yet. Sex is chosen before OnCreateRole because RadomName
        // filters names by it.
        if (MyTeamInfo.Instance.id == 0)
        {
            mCurSex = GameRandom.Range(0, 1);
            mCurIndex = 1;
            OnCreateRole();
            OnRefreshCreateRole();
        }
        else
        {
            OnStartGame();
        }

        // Reports step 3 to the platform whichever panel is shown.
        PlatformAPI.Instance.TraceGameStep(3);
    }

    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {
        MsgManager.Instance.actionCreateUser += OnCreateUserCallBack;
    }
    protected override void OnUnRegister()
    {
        MsgManager.Instance.actionCreateUser -= OnCreateUserCallBack;
    }
    protected override void OnUpdate()
    {
        
    }


    void OnCreateUserCallBack(CreateUserAck _msg)
    {
        // State 1 keeps the window open; any other state closes it.
        if (_msg.state == 1)
        {
            return;
        }

        UIManager.Instance.CloseWindow<CreateRoleWindow>();
    }

    private void OnStartGame()
    {
        Utils.SetActive(mTrStartGame, true);
        Utils.SetActive(mTrCreateRole, false);

        mLabName.text = MyTeamInfo.Instance.name;
        mLabID.text = MyTeamInfo.Instance.id.ToString();
        // Level and quality text come from GameUtils, built from the stored career and level.
        mLabLevel.text = GameUtils.GetPartnerShowLevelEx(MyTeamInfo.Instance.career, MyTeamInfo.Instance.level);
        mLabCareer.text = GameUtils.GetCareerNameByCareer(MyTeamInfo.Instance.career);
        mLabQuality.text = GameUtils.GetPartnerShowQulityEx(MyTeamInfo.Instance.career);


    }

    private void OnCreateRole()
    {
        Utils.SetActive(mTrStartGame, false);
        Utils.SetActive(mTrCreateRole, true);
        RadomName();

        // Dragging the "drag" area rotates the stage's preview by the drag delta.
        UIEventListener uiEventLisner_drag = UIEventListener.Get(mTrCreateRole.Find("drag").gameObject);
        uiEventLisner_drag.onDrag = OnPressPartner;

        Transform trPartner = mTrCreateRole.Find("partner");
        // Slots are named p0 onward, and missing ones are skipped. The click parameter is i + 1 so
        // it matches the 1-based mCurIndex.
        for (int i = 0; i < GameUtils.createRoleNum; ++i)
        {
            Transform tr = trPartner.Find("p" + i);
            if (tr == null) continue;
            mListRoleUI.Add(new RoleUI(tr));

            UIEventListener ecrv = UIEventListener.Get(tr.gameObject);
            ecrv.parameter = i + 1;
            ecrv.onClick = OnClickChoosePartner;
        }

        Transform trSex = mTrCreateRole.Find("sex");
        for (int i = 0; i < 2; ++i)
        {
            // Sex buttons are children named "0" and "1"; their select markers are stored in
            // mListSex by sex.
            Transform tr = trSex.Find("" + i);
            UIEventListener ecrv = UIEventListener.Get(tr.gameObject);
            ecrv.parameter = i;
            ecrv.onClick = OnClickChooseSex;
            mListSex.Add(tr.Find("select"));
        }

        // Outfit names come from language buffer 377 in slot order; slots beyond the buffer keep
        // their prefab text.
        string[] allClothInfo = LanguageManager.Instance.GetLanguageBuf(377);
        Transform trCloth = mTrCreateRole.Find("cloth");
        for (int i = 0; i < GameUtils.createClothNum; ++i)
        {
            Transform tr = trCloth.Find("p" + i);
            if (tr == null) continue;

            UIEventListener ecrv = UIEventListener.Get(tr.gameObject);
            ecrv.parameter = i;
            ecrv.onClick = OnClickChooseCloth;

            if (i < allClothInfo.Length)
            {
                UILabel labName = tr.Find("name").GetComponent<UILabel>();
                labName.text = allClothInfo[i];
            }
            // Keyed by slot index, which is also the index into mListClothes held in mClothID.
            mDicClothes.Add(i, tr.Find("select"));
        }
    }

    private void OnRefreshCreateRole()
    {
        // The row is loaded here only on the first refresh; click handlers load it themselves
        // before calling this method.
        if (mPartnerData == null)
        {
            mPartnerData = LoaderManager.Instance.GetConfigData<PartnerCreateData>(mCurSex*GameUtils.createRoleNum + mCurIndex);
        }

        for (int i = 0; i < mListSex.Count; ++i)
        {
            Utils.SetActive(mListSex[i], i == mCurSex);
        }

        for (int i = 0; i < mListRoleUI.Count; ++i)
        {
            // Slot i shows as selected when it equals mCurIndex - 1.
            Utils.SetActive(mListRoleUI[i].selectFlag, i == (mCurIndex - 1));

            // Icons are redrawn for every slot under the current sex, so a sex change updates all
            // of them; a slot with no config row keeps its old icon.
            PartnerCreateData data = LoaderManager.Instance.GetConfigData<PartnerCreateData>(mCurSex * GameUtils.createRoleNum + i + 1);
            if (data == null) continue;

            mListRoleUI[i].iconSpr.spriteName = GameUtils.GetPartnerIconByPartnerID(data.partnerid);
        }

        // modelids is a comma-separated list of model ids, one per outfit.
        mListClothes = Utils.GetIntListByComma(mPartnerData.modelids);
        
        // Falls back to the first outfit when the index is unset or the new partner has fewer
        // outfits, e.g. index 3 with a two-model list becomes 0.
        if (mClothID < 0 || mClothID >= mListClothes.Count)
        {
            mClothID = 0;
        }

        OnRefreshClothes();
    }

    private void OnRefreshClothes()
    {
        foreach (var item in mDicClothes)
        {
            Utils.SetActive(item.Value, item.Key == mClothID);
        }

        // The preview is updated only when the current stage is a CreateRoleStage.
        CreateRoleStage stage = MainGame.Instance.GetCurStage<CreateRoleStage>();
        if (stage != null) stage.OnSelectRole(mPartnerData, mListClothes[mClothID]);
    }

    private void OnClickChoosePartner(GameObject _go)
    {
        UIEventListener ecrv = _go.GetComponent<UIEventListener>();
        int index = (int)ecrv.parameter;
        // Clicking the slot that is already selected does nothing.
        if (index != mCurIndex)
        {
            mCurIndex = index;
            mPartnerData = LoaderManager.Instance.GetConfigData<PartnerCreateData>(mCurSex * GameUtils.createRoleNum + mCurIndex);
            OnRefreshCreateRole();
        }
    }

    private void OnClickChooseSex(GameObject _go)
    {
        UIEventListener ecrv = _go.GetComponent<UIEventListener>();
        int sex = (int)ecrv.parameter;

        if (mCurSex != sex)
        {
            mCurSex = sex;
            mPartnerData = LoaderManager.Instance.GetConfigData<PartnerCreateData>(mCurSex * GameUtils.createRoleNum + mCurIndex);
            OnRefreshCreateRole();
        }
    }

    private void OnClickChooseCloth(GameObject _go)
    {
        UIEventListener ecrv = _go.GetComponent<UIEventListener>();
        int clothid = (int)ecrv.parameter;
        if (mClothID != clothid)
        {
            mClothID = clothid;
            OnRefreshClothes();
        }
    }

    public void OnClickCreateRole()
    {
        if (mPartnerData != null)
        {
            if (!string.IsNullOrEmpty(mInputUser.value))
            {
                int stringlength = 0;
                char tempChar;
                string strtemp = mInputUser.value;
                for (int i = 0; i < strtemp.Length; i++)
                {
                    tempChar = strtemp[i];
                    // Characters above code 12287 count as 2 and the rest as 1, with a cap of 12:
                    // six wide characters (12) pass, while seven (14) fail, as do 13 single-width
                    // ones.
                    if ((int)tempChar > 12287)
                        stringlength += 2;
                    else
                        stringlength += 1;
                }

                if (stringlength > 12)
                {
                    GameNotice.ShowNotice(1002);
                    return;
                }

                // GameUtils.IsForbit must also accept the name, or notice 57 is shown.
                if (GameUtils.IsForbit(mInputUser.value))
                {
                    GameNotice.ShowNotice(57);
                    return;
                }

                CreateUserReq req = new CreateUserReq();
                req.idActor = PlatformAPI.Instance.accountInfo.accountId;
                // The name goes through GameUtils.ReplaceToBigSpace, and the outfit sent is the
                // model id, not the slot index.
                req.name = GameUtils.ReplaceToBigSpace(mInputUser.value);
                req.partnerid = mPartnerData.partnerid;
                req.cloth = mListClothes[mClothID];
                req.countryId = PlatformAPI.Instance.getCountryId();
                NetworkManager.Instance.SendMsgToServer(req);

                PlatformAPI.Instance.sendEvent("rolecreate", null);
            }
            else
            {
                // Empty input shows notice 126; nothing happens if no partner data is loaded.
                GameNotice.ShowNotice(126);
            }
        }
    }

    private void RadomName()
    {
        List<PlayerNameData> listdata = LoaderManager.Instance.GetAllConfigData<PlayerNameData>();
        // Keeps only entries whose id divided by 1000 equals the current sex, e.g. id 1023 stays
        // when sex is 1.
        listdata.RemoveAll((PlayerNameData a)=>
        {
            return (a.id / 1000 != mCurSex);
        });

        if (listdata != null && listdata.Count > 0)
        {
            // Family name and given name are drawn independently, so they may come from different
            // entries.
            int familyNameIndex = UnityEngine.Random.Range(0, listdata.Count);
            int nameIndex = UnityEngine.Random.Range(0, listdata.Count);
            string familyName = LanguageManager.Instance.GetLanguage(listdata[familyNameIndex].familyName);
            string givenName = LanguageManager.Instance.GetLanguage(listdata[nameIndex].name);
            mInputUser.value = familyName + givenName;
        }
        else
        {
            // Fallback for when no entry matches the sex.
            mInputUser.value = "??";
        }
    }

    public void OnClickRandom()
    {
        RadomName();
    }

    void OnPressPartner(GameObject _go, Vector2 _delta)
    {
        CreateRoleStage stage = MainGame.Instance.GetCurStage<CreateRoleStage>();
        if (stage != null) stage.OnRotate(_delta);
    }

    public void OnClickStartGame()
    {
        CreateRoleStage stage = MainGame.Instance.GetCurStage<CreateRoleStage>();
        if (stage != null) stage.OnEnterGame();
    }

    public void OnClickGoBack()
    {
        // Going back switches the game to LoginStage.
        MainGame.Instance.ChangeStage<LoginStage>();
    }
}
