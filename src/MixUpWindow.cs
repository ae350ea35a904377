/*
 * Shows the recipes of one combine type and lets the player combine the chosen one. OnOpenWindow
 * reads the type's config row, builds the recipe list and selects the first recipe. Clicks on
 * pooled recipe buttons call SelectRecipe, which marks the chosen button and calls RefreshRecipe
 * to draw the target and materials into pooled FinalItemUI slots. Bag changes and successful
 * combines also call RefreshRecipe, so held counts stay current while the window is open.
 * OnClickCombin checks the recipe and its materials before sending the request.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combining page for one combine type (the map page of MachingWindow for ComBinType.baotu). The
/// recipes are the CombinData row with the type's id; choosing one shows the target item and the
/// materials (held/needed), and Combine sends the combine request when the materials suffice.
/// Parameter: { ComBinType type }.
/// </summary>
public class MixUpWindow : MyWindow
{
    public UIGrid mGridRecipe;
    /// <summary>
    /// Recipe button template with a "name" label and a "select" mark.
    /// </summary>
    public GameObject mGoRecipe;
    public Transform mTrTarget;
    public UIGrid mGridMat;

    /// <summary>
    /// Defaults to baotu when no parameters are set; OnGetWndParamList returns it so the window can
    /// be reopened with the same type.
    /// </summary>
    private ComBinType mType = ComBinType.baotu;
    private List<CombinItemInfo> mListRecipe = new List<CombinItemInfo>();
    private List<GameObject> mListRecipeBtn = new List<GameObject>();
    private List<FinalItemUI> mListMatUI = new List<FinalItemUI>();
    private FinalItemUI mTargetUI;
    private CombinItemInfo mCurRecipe;

    protected override void OnInitWindow()
    {
        // Hides the template so that only its clones appear in the grid.
        Utils.SetActive(mGoRecipe.transform, false);
        // One target slot is created here and reused for every recipe.
        mTargetUI = GameUtils.GetUIPrefabComponent<FinalItemUI>("FinalItemUI", mTrTarget, string.Empty);
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mType };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // _params[0] must be a boxed ComBinType or its underlying integer; any other type throws
        // InvalidCastException.
        mType = (ComBinType)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // Cleared first so reopening the window does not add the recipes twice.
        mListRecipe.Clear();
        CombinData data = LoaderManager.Instance.GetConfigData<CombinData>((int)mType);
        if (data != null)
        {
            // combinItems is a comma list of ids, and each becomes a recipe unless
            // NewCombinItemInfo returns null. For example, "101,102,103" with null for 102 gives
            // two recipes.
            List<int> ids = Utils.GetIntListByComma(data.combinItems);
            for (int i = 0; i < ids.Count; i++)
            {
                CombinItemInfo info = CombinItemInfo.NewCombinItemInfo(ids[i]);
                if (info != null)
                {
                    mListRecipe.Add(info);
                }
            }
        }
        RefreshRecipeList();
        // With no recipes this selects null, which clears the target slot and hides every material
        // slot.
        SelectRecipe(mListRecipe.Count > 0 ? mListRecipe[0] : null);
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        // Each += here is matched by a -= in OnUnRegister; without the removal, the managers would
        // keep invoking this window's handlers.
        CombinManager.Instance.actionCombinSuccess += OnCombinSuccess;
        BagManager.Instance.actionBagChange += OnBagChange;
    }

    protected override void OnUnRegister()
    {
        CombinManager.Instance.actionCombinSuccess -= OnCombinSuccess;
        BagManager.Instance.actionBagChange -= OnBagChange;
    }

    protected override void OnUpdate()
    {
    }

    private void OnCombinSuccess(int _flag)
    {
        RefreshRecipe();
    }

    private void OnBagChange(DraviLix.ItemType _type, BagObjectInfo _item)
    {
        RefreshRecipe();
    }

    private void RefreshRecipeList()
    {
        for (int i = 0; i < mListRecipe.Count; i++)
        {
            GameObject btn;
            // Buttons are pooled: existing ones are reused, and extra ones are cloned from
            // mGoRecipe with the click handler attached once at creation. For example, with 5
            // buttons and 3 recipes, buttons 0-2 are reused and 3-4 are hidden.
            if (i < mListRecipeBtn.Count)
            {
                btn = mListRecipeBtn[i];
            }
            else
            {
                btn = Instantiate(mGoRecipe) as GameObject;
                Utils.SetTransParent(btn, mGridRecipe.transform);
                UIEventListener.Get(btn).onClick = OnClickRecipe;
                mListRecipeBtn.Add(btn);
            }
            btn.SetActive(true);
            // The index is rewritten on every refresh, so a reused button points into the current
            // recipe list.
            UIEventListener.Get(btn).parameter = i;
            btn.transform.Find("name").GetComponent<UILabel>().text = mListRecipe[i].GetTargetItem().name;
        }
        for (int i = mListRecipe.Count; i < mListRecipeBtn.Count; i++)
        {
            mListRecipeBtn[i].SetActive(false);
        }
        mGridRecipe.Reposition();
    }

    private void OnClickRecipe(GameObject _go)
    {
        int index = (int)UIEventListener.Get(_go).parameter;
        // Ignores an index that falls outside the current recipe list.
        if (index >= 0 && index < mListRecipe.Count)
        {
            SelectRecipe(mListRecipe[index]);
        }
    }

    private void SelectRecipe(CombinItemInfo _recipe)
    {
        mCurRecipe = _recipe;
        for (int i = 0; i < mListRecipe.Count && i < mListRecipeBtn.Count; i++)
        {
            // Marks by reference equality, so only the button whose recipe is mCurRecipe shows its
            // select mark, and none does when it is null.
            Utils.SetActive(mListRecipeBtn[i].transform.Find("select"), mListRecipe[i] == mCurRecipe);
        }
        RefreshRecipe();
    }

    private void RefreshRecipe()
    {
        if (mCurRecipe == null)
        {
            mTargetUI.SetItem(null, 0);
            for (int i = 0; i < mListMatUI.Count; i++)
            {
                mListMatUI[i].gameObject.SetActive(false);
            }
            return;
        }
        mTargetUI.SetItem(mCurRecipe.GetTargetItem(), 1, true, false, false, false, true, false);

        List<ItemInfo> mats = mCurRecipe.GetMatList();
        for (int i = 0; i < mats.Count; i++)
        {
            FinalItemUI ui;
            // Material slots use the same pooling as the buttons; slots past mats.Count are hidden
            // by the loop below.
            if (i < mListMatUI.Count)
            {
                ui = mListMatUI[i];
            }
            else
            {
                ui = GameUtils.GetUIPrefabComponent<FinalItemUI>("FinalItemUI", mGridMat.transform, string.Empty);
                mListMatUI.Add(ui);
            }
            ui.gameObject.SetActive(true);
            ui.SetItem(mats[i], mats[i].count, true, true, true, true, false, true);
        }
        for (int i = mats.Count; i < mListMatUI.Count; i++)
        {
            mListMatUI[i].gameObject.SetActive(false);
        }
        mGridMat.Reposition();
    }

    public void OnClickCombin()
    {
        if (mCurRecipe == null)
        {
            return;
        }
        // Returns without sending anything when IsMatEnough reports the materials as short.
        if (!LiveManager.Instance.IsMatEnough(mCurRecipe))
        {
            return;
        }
        // The last argument is 1 when LiveManager.Instance.isBind is set and 2 otherwise.
        MsgManager.Instance.SendItemCombinReq(0, mCurRecipe.configID, "0", LiveManager.Instance.isBind ? 1 : 2);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MixUpWindow>();
    }
}
