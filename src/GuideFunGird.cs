using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// A row or column of feature buttons whose buttons come and go as features open
/// (FuncManager shows a node only while its GuideFunType is open). OnUpdate packs the shown
/// buttons together: the n-th shown button sits n steps of the step vector from where the first
/// added button started, in the order the buttons were added.
/// </summary>
public class GuideFunGird
{
    public class FunNode
    {
        public Transform trans;
        public GuideFunType funType;

        public FunNode(Transform _trans, GuideFunType _funType)
        {
            trans = _trans;
            funType = _funType;
        }
    }

    private Transform mTrRoot;
    private Vector3 mStep;
    private Vector3 mStartPos;
    private bool mHasStartPos;
    private List<FunNode> mListFunNode = new List<FunNode>();

    public GuideFunGird(Transform _root, Vector3 _step)
    {
        mTrRoot = _root;
        mStep = _step;
    }

    public Transform root
    {
        get { return mTrRoot; }
    }

    public void AddFuncTrans(Transform _trans, GuideFunType _funType)
    {
        if (_trans == null)
        {
            return;
        }
        if (!mHasStartPos)
        {
            mHasStartPos = true;
            mStartPos = _trans.localPosition;
        }
        mListFunNode.Add(new FunNode(_trans, _funType));
    }

    public List<FunNode> getFunNodeList()
    {
        return mListFunNode;
    }

    public void OnUpdate()
    {
        int index = 0;
        for (int i = 0; i < mListFunNode.Count; ++i)
        {
            Transform tr = mListFunNode[i].trans;
            if (tr == null || !tr.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 pos = mStartPos + mStep * index;
            if (tr.localPosition != pos)
            {
                tr.localPosition = pos;
            }
            ++index;
        }
    }
}
