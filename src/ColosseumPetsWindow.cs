/*
 * Shows the player's partners in a fixed set of pet slots taken from the children of a grid.
 * Opening the window fills each slot from the partner list, with null for slots past the team
 * size. Closing the window releases each slot's camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColosseumPetsWindow : MyWindow
{
    public Transform mTrGrid;
    private List<ColosseumFormPetUI> mListPets = new List<ColosseumFormPetUI>();

    protected override void OnInitWindow()
    {
        // Collects one ColosseumFormPetUI per grid child, in child order; this order decides which
        // partner each slot shows.
        for (int i = 0, count = mTrGrid.childCount; i < count; i++)
        {
            ColosseumFormPetUI formPetUI = mTrGrid.GetChild(i).gameObject.GetComponent<ColosseumFormPetUI>();
            mListPets.Add(formPetUI);
        }

        OnInitScrollViews();
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>(1) { string.Empty };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOpenWindow()
    {
        RefreshUI();
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnCloseWindow()
    {
        // Each slot's camera is released on close, pairing with the models set up by RefreshModle
        // in RefreshUI.
        for (int i = 0; i < mListPets.Count; i++)
        {
            mListPets[i].ReleaseCamera();
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ColosseumPetsWindow>();
    }

    private void RefreshUI()
    {
        List<PartnerInfo> curTeam = new List<PartnerInfo>();
        List<PartnerInfo> partnerList = MyTeamInfo.Instance.GetAllPartnerInfo(DraviLix.PartnerSortType.define);

        // Takes partners in list order up to maxPartnerCount. For example, with a limit of 3 and 5
        // partners the first 3 are used; with 2 partners only 2 are.
        for (int i = curTeam.Count; i < MyTeamInfo.Instance.maxPartnerCount; i++)
        {
            if (i < partnerList.Count)
            {
                curTeam.Add(partnerList[i]);
            }
        }

        for (int i = 0; i < mListPets.Count; i++)
        {
            PartnerInfo info = null;
            // Slots beyond the team size are passed null.
            if (curTeam.Count > i)
            {
                info = curTeam[i];
            }

            mListPets[i].RefreshModle(info);
        }
    }

    /// <summary>
    /// 初始化各个滚动列表
    /// </summary>
    private void OnInitScrollViews()
    {
    }
}
