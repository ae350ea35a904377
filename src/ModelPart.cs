using System;
using System.Collections.Generic;
using UnityEngine;

    /// <summary>
    /// A part that is one model object (a body, a mount, a shadow): the object loaded for the
    /// single production command, which the owner can parent, scale, layer and show or hide.
    /// </summary>
    public class ModelPart : GameObjPart
    {
        protected GameObject mModel;

        public ModelPart (string _productionCommond, Action<Part, Action> _onAssemblePart, bool _localAsset)
            : base(new List<string> (new string[] { _productionCommond }), _onAssemblePart, _localAsset)
        {
        }

        public GameObject GetProduct ()
        {
            return mModel;
        }

        public void SetTransParent (Transform _parent)
        {
            if (mModel != null) {
                Utils.SetTransParent (mModel, _parent);
            }
        }

        public void SetScale (Vector3 _scale)
        {
            if (mModel != null) {
                mModel.transform.localScale = _scale;
            }
        }

        protected override void OnCompleteProduction ()
        {
            if (productionCommondList.Count > 0) {
                mModel = GetCacheObject (productionCommondList [0]);
            }
            base.OnCompleteProduction ();
        }

        /// <summary>
        /// The model goes back to the pool with the base recycle, so the reference is dropped.
        /// </summary>
        protected override void OnRecycleProduction ()
        {
            base.OnRecycleProduction ();
            mModel = null;
        }
    }
