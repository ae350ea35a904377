/*
 * Loads animation clips for a part through AnimationClipLoader, one request per command, and keeps
 * them keyed by the path each load reports. Production completes once every request has called
 * back. Recycling empties the dictionary, and GetProduct hands out a new list holding the loaded
 * clips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    public class AnimClipPart : Part
    {
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public AnimClipPart (List<string> _productionCommondList, Action<Part, Action> _onAssemblePart) : base(_productionCommondList, _onAssemblePart)
        {
        }

        public override void Production ()
        {
            int loadCount = 0;
            // With no commands no load callback would ever fire, so completion is signalled here;
            // the loop below then runs zero times.
            if (productionCommondList.Count == 0) {
                OnCompleteProduction ();
            }
            for (int i = 0; i < productionCommondList.Count; i++) {
                // Each command must contain at least one '_' or paths[1] throws: for "a_b" the
                // bundle path is "a" and the asset name "b", and anything after a second '_' is
                // ignored.
                string[] paths = productionCommondList [i].Split ('_');
                string producteBundlePath = paths [0];
                string producteAssetsName = paths [1];
                AnimationClipLoader.Instance.LoadAnimationClip (producteBundlePath, producteAssetsName, (path, clip) => {
                    clips [path] = clip;
                    loadCount++;
                    // The count is per callback, not per distinct key, so two commands reporting
                    // the same path still reach the total while leaving a single dictionary entry.
                    if (loadCount == productionCommondList.Count) {
                        OnCompleteProduction ();
                    }
                }); 
            }
        }

        protected override void OnRecycleProduction ()
        {
            clips.Clear ();
            base.OnRecycleProduction ();
        }

        public List<AnimationClip> GetProduct()
        {
            return new List<AnimationClip>(clips.Values);
        }
    }
