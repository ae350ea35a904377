/*
 * Produces particle effects for a part, each command being an effect ID held as a decimal string.
 * Production asks ParticleCtrlPool for one controller per ID at the origin and completes
 * synchronously. Recycling returns the controllers to the pool. Bone binding, visibility and layer
 * changes then act on the stored controllers, pairing controllers with bone names by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticlePart : Part
{
    protected List<string> mListBoneName = new List<string>();

    protected List<ParticleCacheObj> mListParticleCacheObj = new List<ParticleCacheObj>();

    /// <summary>
    /// The ID is kept as its decimal string so the base command comparison and storage apply, and
    /// Production parses it back.
    /// </summary>
    public ParticlePart (int _effectID, string _boneName, Action<Part, Action> _onAssemblePart) : base (_effectID.ToString (), _onAssemblePart)
    {
        mListBoneName.Add(_boneName);
    }

    public void ChangeProductionEffectID(int _effectID, string _boneName)
    {
        // The bone list is replaced before the command change, since a live part rebuilds inside
        // that call.
        mListBoneName.Clear();
        mListBoneName.Add(_boneName);
        ChangeProductionCommond (_effectID.ToString ());
    }

    public override void Production ()
    {
        // Entries are appended without clearing, so the list is emptied by OnRecycleProduction
        // before a second Production.
        for (int i = 0; i < productionCommondList.Count; i++) {
            ParticleCacheObj tParticleCacheObj = new ParticleCacheObj();
            tParticleCacheObj.effectID = int.Parse(productionCommondList [i]);
            // int.Parse needs each command to be a plain integer string, e.g. "1203" gives 1203,
            // and anything else throws.
            tParticleCacheObj.particleCtrl = ParticleCtrlPool.Instance.ShowEffect(tParticleCacheObj.effectID, Vector3.zero);
            mListParticleCacheObj.Add(tParticleCacheObj);
        }
        OnCompleteProduction ();
    }

    protected override void OnRecycleProduction ()
    {
        for (int i = 0; i < mListParticleCacheObj.Count; i++) {
            ParticleCtrlPool.Instance.RevertParticleCtrl(mListParticleCacheObj [i].effectID, mListParticleCacheObj [i].particleCtrl);
        }
        mListParticleCacheObj.Clear ();
        base.OnRecycleProduction ();
    }

    public void BindingBone (GameObject bindingObj)
    {
        // With one bone name per ID, binding only proceeds while both lists have the same length;
        // otherwise it logs and stops.
        if (mListParticleCacheObj.Count != mListBoneName.Count) {
            Debuger.LogError ("production Count != boneName Count");
            return;
        }
        for (int i = 0; i < mListParticleCacheObj.Count; i++) {
            // Null controllers and empty bone names are skipped, as is a bone that cannot be found
            // under bindingObj.
            if (mListParticleCacheObj [i].particleCtrl != null && !string.IsNullOrEmpty (mListBoneName [i])) {
                Transform bone = Utils.FindTrans (bindingObj.transform, mListBoneName [i]);
                if (bone != null) {
                    Utils.SetTransParent(mListParticleCacheObj [i].particleCtrl.cacheTrans, bone);
                }
            }
        }
    }

    public void SetRender(bool _render)
    {
        for (int i = 0; i < mListParticleCacheObj.Count; i++) {
            if (mListParticleCacheObj [i].particleCtrl != null) {
                mListParticleCacheObj [i].particleCtrl.TurnOn = _render;
            }
        }
    }

    public void SetLayer(int _layer)
    {
        for (int i = 0; i < mListParticleCacheObj.Count; i++) {
            if (mListParticleCacheObj [i].particleCtrl != null) {
                Utils.SetLayer(mListParticleCacheObj [i].particleCtrl.cacheTrans.gameObject, _layer);
            }
        }
    }

    protected override void OnCompleteProduction ()
    {
        base.OnCompleteProduction ();
    }
}
