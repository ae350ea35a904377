/*
 * Base for parts that are produced from a list of command strings and then assembled in dependency
 * order. A subclass's Production loads its content and calls OnCompleteProduction, which sets
 * isProduction and starts assembly only when every part this one depends on has completeAssemble
 * set. StartAssemble hands the part to the assemble callback. Its completion action marks the part
 * assembled and starts any dependent whose own dependencies are now all assembled. Recycling
 * clears both flags, and changing commands on a live part recycles and produces again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    // Part 不继承Monobehavior
    public class Part
    {
        public bool isProduction = false;
        public bool completeAssemble = false;

        /// <summary>
        /// Set only by ProductionOrRecycle; while true, a command change is stored but nothing is
        /// rebuilt.
        /// </summary>
        protected bool recycle = false;
        protected List<string> productionCommondList = new List<string>();

        /// <summary>
        /// dependPart holds parts this one waits for; dependedPart is the reverse link, holding
        /// parts waiting on this one, kept in step by AddDependPart.
        /// </summary>
        List<Part> dependPart = new List<Part>();
        List<Part> dependedPart = new List<Part>();

        Action<Part, Action> onAssemblePart;

        public Part (string _productionCommond, Action<Part, Action> _onAssemblePart)
        {
            productionCommondList = new List<string>();
            productionCommondList.Add (_productionCommond);
            onAssemblePart = _onAssemblePart;
        }

        public Part (List<string> _productionCommondList, Action<Part, Action> _onAssemblePart)
        {
            productionCommondList = _productionCommondList;
            onAssemblePart = _onAssemblePart;
        }

        public bool ChangeProductionCommond (string _productionCommond)
        {
            ChangeProductionCommond (new List<string> (new string[] { _productionCommond }));
            return true;
        }

        public bool ChangeProductionCommond (List<string> _commons)
        {
            // Only an actual change, in length or any element in order, replaces the list; an
            // identical list returns false and leaves the part as it is.
            if (!ContrastCommon (_commons, productionCommondList)) {
                productionCommondList = _commons;
                // A recycled part only takes the new list; it is produced from it on the next
                // ProductionOrRecycle(false).
                if (recycle)
                    return true;
                OnRecycleProduction ();
                Production ();
                return true;
            }
            return false;
        }

        public virtual void Production ()
        {
        }

        /// <summary>
        /// The flag is stored before acting, so a command change arriving afterwards knows whether
        /// to rebuild.
        /// </summary>
        public void ProductionOrRecycle (bool _recycle)
        {
            recycle = _recycle;
            if (_recycle) {
                Recycle ();
            } else {
                Production ();
            }
        }

        public void Recycle ()
        {
            OnRecycleProduction ();
        }

        public virtual void StartAssemble ()
        {
            // Without finished production or an assemble callback nothing happens, and this part
            // never sets completeAssemble, so its dependents do not start.
            if (isProduction && onAssemblePart != null) {
                onAssemblePart (this, () => {
                    completeAssemble = true;
                    // 可能有的载入失败 没有进入OnCompleteProduction
                    for (int i = 0; i < dependedPart.Count; i++) {
                        // A dependent that waits on several parts starts only when the last of
                        // them finishes, since each finishing part checks it here.
                        if (dependedPart [i].AllDependComplete ())
                            dependedPart [i].StartAssemble ();
                    }
                });
            }
        }

        public void AddDependPart (Part _part)
        {
            if (_part == null)
                return;
            // Duplicates are ignored, and the reverse link is added on the other part so its
            // completion can trigger this one.
            if (!dependPart.Contains (_part)) {
                dependPart.Add (_part);
                _part.AddDependedPart (this);
            }
        }

        bool AllDependComplete ()
        {
            for (int i = 0; i < dependPart.Count; i++) {
                if (!dependPart [i].completeAssemble)
                    return false;
            }
            return true;
        }

        void AddDependedPart (Part _part)
        {
            if (!dependedPart.Contains (_part)) {
                dependedPart.Add (_part);
            }
        }

        bool ContrastCommon (List<string> _curCommons, List<string> _lastCommons)
        {
            // Compares by length and then position by position with string equality, e.g.
            // ["a","b"] versus ["b","a"] counts as different.
            if (_curCommons.Count != _lastCommons.Count) {
                return false;
            }
            for (int i = 0; i < _curCommons.Count; i++) {
                if (_lastCommons [i] != _curCommons [i])
                    return false;
            }
            return true;
        }

        protected virtual void OnRecycleProduction ()
        {
            isProduction = false;
            completeAssemble = false;
        }

        protected virtual void OnCompleteProduction ()
        {
            isProduction = true;
            // With no dependencies depend stays true, so assembly starts at once.
            bool depend = true;
            for (int i = 0; i < dependPart.Count; i++) {
                depend &= dependPart [i].completeAssemble;
            }
            if (depend) {
                StartAssemble ();
            }
        }
    }
