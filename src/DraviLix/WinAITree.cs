/*
 * Holds the top-level AI nodes. AddAI offers each node to the roots in order. StartAI walks the
 * roots with matching rules like WinAI.StartAI but returns nothing.
 */
using System.Collections.Generic;


namespace DraviLix
{
    public class WinAITree
    {
        /// <summary>
        /// 这里保存根节点 每个ai类型的前置类型为none的节点
        /// 通常只会有一个
        /// </summary>
        public List<WinAI> roots = new List<WinAI>();

        public void Init()
        {
            for (int i = 0; i < roots.Count; i++)
            {
                roots[i].Init();
            }
        }

        /// <summary>
        /// The first node added becomes a root. Later nodes with preFixAi None attach under the
        /// first root, as do nodes matching a type inside a root. Only nodes that match nowhere
        /// become new roots.
        /// </summary>
        public void AddAI(WinAI _ai)
        {
            for (int i = 0; i < roots.Count; i++)
            {
                var root = roots[i];
                if (root.AddAi(_ai))
                {
                    return;
                }
            }
            roots.Add(_ai);
        }

        /// <summary>
        /// _aiParam.param 暂时没意义
        /// </summary>
        /// <param name="_aiParam"></param>
        public void StartAI(WinCombat _wc, WinPlayer _wp, WinAIParam _aiParam)
        {
            // Sequence roots chain param. Other roots are matched against the original _aiParam
            // and receive it, but their result replaces param for any later Sequence root.
            WinAIParam param = _aiParam;
            for (int i = 0; i < this.roots.Count; i++)
            {
                if (roots[i].nodeType == AITreeNodeType.Sequence)
                {
                    if (param.result == WinAI.combinPassResult || roots[i].preFixResult == WinAI.combinPassResult || param.result == roots[i].preFixResult)
                    {
                        param = roots[i].StartAI(_wc, _wp, param);
                    }
                }
                else
                {
                    if (_aiParam.result == WinAI.combinPassResult || roots[i].preFixResult == WinAI.combinPassResult || _aiParam.result == roots[i].preFixResult)
                    {
                        param = roots[i].StartAI(_wc, _wp, _aiParam);
                    }
                }
            }
        }
    }
}
