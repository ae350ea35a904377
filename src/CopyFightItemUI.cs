/*
 * Shows one reward item in a grid slot: its icon, rarity frame and count. A click opens equipment
 * tips for equipment and item tips for anything else. RefreshItem stores the info before its null
 * check, so a null item makes later clicks do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopyFightItemUI : MonoBehaviour
{
    public UISprite mSprIcon ;
    public UISprite mSprRare ;
    public UILabel mLabCount ;
    public GameObject mGoEffect ;
    UIEffect mUIEffect ;
    BagObjectInfo mInfo ;
    void Awake ()
    {
    }
    public void RefreshItem ( BagObjectInfo _info )
    {
        mInfo = _info ;
        if ( _info == null )
        {
            return ;
        }
        GameUtils.SetBagItemIcon ( mSprIcon , _info ) ;
        mSprRare.spriteName = _info.qualitySpriteName ;
        mLabCount.text = _info.count.ToString() ;
        // The count label shows only for counts above 1.
        Utils.SetActive ( mLabCount , _info.count > 1 ) ;
    }
    public void OnClick ()
    {
        if ( mInfo == null )
        {
            return ;
        }
        if ( mInfo.itemType == DraviLix.ItemType.equip )
        {
            UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>(){mInfo,EquipTipsOpenType.nobtn}) ;
        }
        else
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>(){mInfo,ItemTipsOpenType.notbag}) ;
        }
    }
    ParticleCtrl mParticle ;
    public void RefreshEffect ()
    {
        if ( mUIEffect == null )
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100) ;
        }
        // The particle returned last time is passed back in, so repeated calls reuse it.
        mParticle = GameUtils.ShowUIEffect(mParticle , mUIEffect, 1033 );
    }
}
