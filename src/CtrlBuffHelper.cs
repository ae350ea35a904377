using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The buffs shown on a fighter: each with its effect, its add and remove icons and its material
/// (a petrified look, say). The turns left count down at the buff's trigger moment and the buff
/// goes at 0. actionBuffChange reports every buff added (true) or removed (false).
/// </summary>
public class CtrlBuffHelper
{
    private class BuffShow
    {
        public BuffInfo buff;
        public BuffData data;
        public ParticleCtrl effect;
    }

    public Action<BuffInfo, bool> actionBuffChange;

    private WinCtrl mCtrl;
    private List<BuffShow> mListBuff = new List<BuffShow>();
    private bool mMaterialDirty;

    public CtrlBuffHelper(WinCtrl _ctrl)
    {
        mCtrl = _ctrl;
    }

    /// <summary>
    /// Adds a buff for _round turns; a buff already shown only gets its turns reset.
    /// </summary>
    public void AddBuff(int _buffid, int _round, int _value)
    {
        BuffShow show = Find(_buffid);
        if (show != null)
        {
            show.buff.round = _round;
            return;
        }
        BuffInfo bi = BuffInfo.NewBuffInfo(_buffid, _round, _value);
        if (bi == null)
        {
            return;
        }
        show = new BuffShow();
        show.buff = bi;
        show.data = LoaderManager.Instance.GetConfigData<BuffData>(_buffid);
        if (bi.effectid != 0)
        {
            show.effect = ParticleCtrlPool.Instance.ShowEffect(bi.effectid, mCtrl);
        }
        mListBuff.Add(show);
        if (show.data != null)
        {
            if (!string.IsNullOrEmpty(show.data.pngAdd))
            {
                mCtrl.ShowUI(UIeffectType.CombatCommonEffect, show.data.pngAdd, string.Empty);
            }
            if (!string.IsNullOrEmpty(show.data.materialEffect))
            {
                mMaterialDirty = true;
            }
        }
        if (actionBuffChange != null)
        {
            actionBuffChange(bi, true);
        }
    }

    public void RemoveBuff(int _buffid)
    {
        BuffShow show = Find(_buffid);
        if (show == null)
        {
            return;
        }
        mListBuff.Remove(show);
        RevertEffect(show);
        if (show.data != null)
        {
            if (!string.IsNullOrEmpty(show.data.pngRemove))
            {
                mCtrl.ShowUI(UIeffectType.CombatCommonEffect, show.data.pngRemove, string.Empty);
            }
            if (!string.IsNullOrEmpty(show.data.materialEffect))
            {
                mMaterialDirty = true;
            }
        }
        if (actionBuffChange != null)
        {
            actionBuffChange(show.buff, false);
        }
    }

    /// <summary>
    /// The buffs that count down at this moment lose a turn; those at 0 go.
    /// </summary>
    public void GoTurn(WinBuffTriggerType _type)
    {
        List<int> removes = new List<int>();
        foreach (BuffShow show in mListBuff)
        {
            if (show.buff.triggerType == _type)
            {
                show.buff.round = show.buff.round - 1;
                if (show.buff.round <= 0)
                {
                    removes.Add(show.buff.buffID);
                }
            }
        }
        foreach (int buffid in removes)
        {
            RemoveBuff(buffid);
        }
    }

    /// <summary>
    /// Takes every buff off at once (no icons); the change is reported once, as a removal.
    /// </summary>
    public void Clear()
    {
        if (mListBuff.Count == 0)
        {
            return;
        }
        bool hadmaterial = false;
        foreach (BuffShow show in mListBuff)
        {
            RevertEffect(show);
            hadmaterial |= show.data != null && !string.IsNullOrEmpty(show.data.materialEffect);
        }
        BuffInfo last = mListBuff[mListBuff.Count - 1].buff;
        mListBuff.Clear();
        if (hadmaterial)
        {
            mCtrl.RecoverMaterial();
        }
        mMaterialDirty = false;
        if (actionBuffChange != null)
        {
            actionBuffChange(last, false);
        }
    }

    public List<BuffInfo> GetBuffInfoist()
    {
        List<BuffInfo> list = new List<BuffInfo>();
        foreach (BuffShow show in mListBuff)
        {
            list.Add(show.buff);
        }
        return list;
    }

    /// <summary>
    /// A buff freezes the fighter's animation (petrify, say).
    /// </summary>
    public bool hasStopAni
    {
        get { return mListBuff.Exists((a) => a.data != null && a.data.stopAni > 0); }
    }

    /// <summary>
    /// A buff knocks the fighter out (sleep, stun).
    /// </summary>
    public bool hasComaBuff
    {
        get { return mListBuff.Exists((a) => a.data != null && a.data.comaFlag > 0); }
    }

    /// <summary>
    /// Puts on the material of the newest buff that has one, or the fighter's own when none
    /// does, once the fighter has loaded.
    /// </summary>
    public void OnUpdate()
    {
        if (!mMaterialDirty || !mCtrl.hasLoadOk)
        {
            return;
        }
        mMaterialDirty = false;
        for (int i = mListBuff.Count - 1; i >= 0; --i)
        {
            BuffData data = mListBuff[i].data;
            if (data != null && !string.IsNullOrEmpty(data.materialEffect))
            {
                Material mat = ResourcesManager.Instance.GetCacheResources(data.materialEffect) as Material;
                if (mat != null)
                {
                    mCtrl.SetMaterial(mat);
                    return;
                }
            }
        }
        mCtrl.RecoverMaterial();
    }

    private BuffShow Find(int _buffid)
    {
        return mListBuff.Find((a) => a.buff.buffID == _buffid);
    }

    private void RevertEffect(BuffShow _show)
    {
        if (_show.effect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(_show.buff.effectid, _show.effect);
            _show.effect = null;
        }
    }
}
