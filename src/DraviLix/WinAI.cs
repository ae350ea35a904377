/*
 * Combat AI behaviour-tree nodes. AddAi attaches a node under the first node (depth-first) whose
 * winAIType equals the node's preFixAi; selector nodes are deduplicated by aiType and aiKey.
 * StartAI runs a node's OnTurnAI, then visits children whose preFixResult matches, chaining
 * results through WinAIParam. combinPassResult (-1) acts as a wildcard on either side of that
 * match. Init should run after the tree is built so OnInit runs parent-first on every node.
 */
using System.Collections.Generic;

namespace DraviLix
{
    public struct WinAIParam
    {
        /// <summary>
        /// Code compared with a child's preFixResult to decide whether the child runs.
        /// </summary>
        public int result;
        public int param;

        public WinAIParam(int _result, int _param)
        {
            this.result = _result;
            this.param = _param;
        }

        public WinAIParam(int _result)
        {
            this.result = _result;
            this.param = 0;
        }

        /// <summary>
        /// The default result is the wildcard, so every child passes the match.
        /// </summary>
        public static WinAIParam defineParam { get { return new WinAIParam(WinAI.combinPassResult); } }
    }

    public abstract class WinAI
        {
        /// <summary>
        /// Selector children with equal aiType replace one another; aiKey decides which one stays.
        /// </summary>
        public int aiType;
        public int aiKey;
        /// <summary>
        /// Type of the parent this node attaches under; None attaches at the first node tried.
        /// </summary>
        public WinAIType preFixAi;
        /// <summary>
        /// Result the parent must produce for this node to run; the wildcard always runs.
        /// </summary>
        public int preFixResult;
        public AITreeNodeType nodeType;
        public string param;

        public abstract WinAIType winAIType { get; }
        public static int combinPassResult = -1;

        public List<WinAI> childs = new List<WinAI>();

        /// <summary>
        /// Pre-order: this node's OnInit runs before its children's.
        /// </summary>
        public void Init()
        {
            OnInit();
            foreach (var _ai in this.childs)
            {
                _ai.Init();
            }
        }

        /// <summary>
        /// 只针对选择节点做区分优先级
        /// </summary>
        /// <param name="_ai"></param>
        protected bool AddNodeBySelector(WinAI _ai)
        {
            // Finds the first existing child with the same aiType. The newcomer replaces it when
            // its aiKey is equal or higher, and it moves to the end of the list. For example, with
            // an existing aiKey of 3, a new key of 5 replaces it, while a new key of 2 is
            // rejected.
            WinAI hasBefore = null;
            foreach (var ai in this.childs)
            {
                if (ai.aiType == _ai.aiType)
                {
                    hasBefore = ai;
                    break;
                }
            }
            if (hasBefore == null)
            {
                this.childs.Add(_ai);
                return true;
            }
            else if (hasBefore.aiKey <= _ai.aiKey)
            {
                this.childs.Remove(hasBefore);
                this.childs.Add(_ai);
                return true;
            }
            return false;
        }

        public bool AddAi(WinAI _ai)
        {
            // A node with preFixAi None, or one matching this node's type, is taken here without
            // searching deeper.
            if (_ai.preFixAi == WinAIType.None || _ai.preFixAi == this.winAIType)
            {
                bool res = false;
                if (_ai.nodeType == AITreeNodeType.Selector)
                {
                    res = AddNodeBySelector(_ai);
                }
                else
                {
                    this.childs.Add(_ai);
                    res = true;
                }
                return true;
            }
            // Depth-first search; the first child subtree that accepts the node wins.
            foreach (var ai in this.childs)
            {
                if (ai.AddAi(_ai))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 正常流程
        /// </summary>
        /// <param name="_aiParam"></param>
        public WinAIParam StartAI(WinCombat _wc, WinPlayer _wp, WinAIParam _aiParam)
        {
            // Sequence children chain retParam, so each sees the result of the child run before
            // it. Other children test and receive this node's own result. Because those other
            // children also overwrite retParam, a later Sequence child sees their result.
            WinAIParam param = this.OnTurnAI(_wc, _wp, _aiParam);
            WinAIParam retParam = param;
            foreach (var child in this.childs)
            {
                if (child.nodeType == AITreeNodeType.Sequence)
                {
                    // For example, if OnTurnAI yields 2 and a Sequence child with preFixResult 2
                    // returns 5, a later Sequence child needs 5 or the wildcard to run.
                    if (retParam.result == combinPassResult || child.preFixResult == combinPassResult || retParam.result == child.preFixResult)
                    {
                        retParam = child.StartAI(_wc, _wp, retParam);
                    }
                }
                else
                {
                    if (param.result == combinPassResult || child.preFixResult == combinPassResult || param.result == child.preFixResult)
                    {
                        retParam = child.StartAI(_wc, _wp, param);
                    }
                }
            }
            // Returns this node's own OnTurnAI result, not any child's.
            return param;
        }

        /// <summary>
        ///  Init 方法被调用时 首先调用此方法
        /// </summary>
        public virtual void OnInit() { }
        /// <summary>
        /// ai在逻辑推进时被调用
        /// </summary>
        /// <param name="_aiParam"></param>
        public virtual WinAIParam OnTurnAI(WinCombat _wincombat, WinPlayer _wp, WinAIParam _aiParam)
        {
            // The default lets all children run.
            return WinAIParam.defineParam;
        }
        public virtual void OnGetTargets(List<WinPlayer> _targets, WinCombat _wincombat, WinPlayer _wp, WinSkill _sk) { }
    }
}
