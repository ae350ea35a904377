/*
 * Single-model player part: after production it takes the one cached object as mModel, and it lets
 * callers attach animation clips to it through an Animation component. Recycling removes the
 * Animation and AnimationEventCtrl components before the base recycle. GetRenderRange returns six
 * probe points around the model's first skinned mesh bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    public class PlayerModelPart : ModelPart
    {
        Animation mAnim;

        #region implemented abstract members of Part

        public PlayerModelPart (string _productionCommond, Action<Part, Action> _onAssemblePart) : base(_productionCommond, _onAssemblePart, false)
        {

        }

        protected override void OnRecycleProduction ()
        {
            if (mAnim != null)
            {
                // DestroyImmediate removes the component at once, so the object no longer carries
                // it when base recycling hands it back to the pool.
                GameObject.DestroyImmediate(mAnim);
            }
            if (mModel != null)
            {
                AnimationEventCtrl animCtrl = mModel.GetComponent<AnimationEventCtrl>();
                if(animCtrl != null)
                {
                    GameObject.DestroyImmediate(animCtrl);
                }
            }
            base.OnRecycleProduction ();
        }

        protected override void OnCompleteProduction ()
        {
            // mModel is only set when there is exactly one command; with more, it keeps whatever
            // value it had before.
            if (productionCommondList.Count == 1) {
                mModel = GetCacheObject (productionCommondList [0]);
            }
            base.OnCompleteProduction ();
        }

        public void SetAnimClips (List<AnimationClip> _animationClips)
        {
            if (mAnim != null) {
                // The old component goes first, so GetOrAddComponent adds a fresh one and clips
                // from an earlier call do not remain.
                GameObject.DestroyImmediate (mAnim);
            }
            mAnim = Utils.GetOrAddComponent<Animation> (mModel);

            for (int i = 0; i < _animationClips.Count; i++) {
                // Clips are registered under their own names, and a later clip whose name is
                // already present is skipped, so the first clip of each name wins.
                if (mAnim.GetClip (_animationClips [i].name) == null) {
                    mAnim.AddClip (_animationClips [i], _animationClips [i].name);
                }
            }
        }

        public Animation GetAnimation ()
        {
            return mAnim;
        }
        #endregion

        public Vector3[] GetRenderRange()
        {
            // Only the first skinned mesh renderer's bounds are used, and null is returned when
            // the model has none.
            SkinnedMeshRenderer[] sr = mModel.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            if(sr.Length > 0)
            {
                Vector3[] vRanges = new Vector3[6];
                Bounds bs = sr[0].bounds;
                // Points sit at half the extent along each axis, e.g. center (0,1,0) and extents
                // (0.4,1,0.2) give x ±0.2, y 1.5 and 0.5, z ±0.1.
                vRanges[0] = bs.center + new Vector3(bs.extents.x / 2, 0, 0);
                vRanges[1] = bs.center - new Vector3(bs.extents.x / 2, 0, 0);
                vRanges[2] = bs.center + new Vector3(0, bs.extents.y / 2, 0);
                vRanges[3] = bs.center - new Vector3(0, bs.extents.y / 2, 0);
                vRanges[4] = bs.center + new Vector3(0, 0, bs.extents.z / 2);
                vRanges[5] = bs.center - new Vector3(0, 0, bs.extents.z / 2);
                return vRanges;
            }
            return null;
        }
    }
