/*
 * One tab button that holds an integer id and a name, lights its select mark when the owner's
 * current id matches, and reports its id on click.
 */
using UnityEngine;
using System;

public class BagObSelectUI : MonoBehaviour
{

    public Action<int> actionOnClick;
    int num = 0;

    public UILabel mLabName;
    public Transform mTrSelect;


    void Awake()
    {

    }

    public void RefreshUI(int id, string name)
    {
        num = id;
        mLabName.text = name;
    }

    public void RefreshSelect(int _id)
    {
        Utils.SetActive(mTrSelect, num == _id);
    }
    public void OnClickItem()
    {
        if (actionOnClick != null)
        {
            actionOnClick(num);
        }
    }
}
