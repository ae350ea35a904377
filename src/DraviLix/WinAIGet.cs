/*
 * Maps each WinAIType to a factory that builds a new AI node, so every call returns its own
 * instance. InitAI fills the map, and Get also fills it on first use if it is still empty. Get
 * then stamps the new node with its type number before returning it.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// Makes the AI node of a WinAIType.
    /// </summary>
    public static class WinAIGet
    {
        /// <summary>
        /// Type-to-factory map. It stays empty until InitAI runs, and Get treats an empty map as
        /// the sign to fill it.
        /// </summary>
        private static Dictionary<WinAIType, Func<WinAI>> mDicAI = new Dictionary<WinAIType, Func<WinAI>>();

        /// <summary>
        /// Registers every AI type; WinFormula.Init calls it, and Get calls it if that has not
        /// happened yet.
        /// </summary>
        public static void InitAI()
        {
            // Clears, then refills, so a repeat call leaves exactly these types registered.
            mDicAI.Clear();
            // Each entry is a lambda that constructs a node, so every Get returns a new object.
            mDicAI[WinAIType.NormalAI] = () => new NormalAI();
            mDicAI[WinAIType.DefenseAI] = () => new DefenseAI();
            mDicAI[WinAIType.EscapeAI] = () => new EscapeAI();
            mDicAI[WinAIType.RadomSkillAI] = () => new RadomSkillAI();
            mDicAI[WinAIType.GrapDefenseAI] = () => new GrapDefenseAI();
            mDicAI[WinAIType.HpLeastAI] = () => new HpLeastAI();
            mDicAI[WinAIType.HpHighestAI] = () => new HpHighestAI();
            mDicAI[WinAIType.MpHighestAI] = () => new MpHighestAI();
            mDicAI[WinAIType.MpLeastAI] = () => new MpLeastAI();
            mDicAI[WinAIType.SpeedLeastAI] = () => new SpeedLeastAI();
            mDicAI[WinAIType.SpeedHighestAI] = () => new SpeedHighestAI();
            mDicAI[WinAIType.AtkLeastAI] = () => new AtkLeastAI();
            mDicAI[WinAIType.AtkHighestAI] = () => new AtkHighestAI();
            mDicAI[WinAIType.DefLeastAI] = () => new DefLeastAI();
            mDicAI[WinAIType.DefHighestAI] = () => new DefHighestAI();
            mDicAI[WinAIType.MDefLeastAI] = () => new MDefLeastAI();
            mDicAI[WinAIType.MDefHighestAI] = () => new MDefHighestAI();
            mDicAI[WinAIType.AttackCountMostAI] = () => new AttackCountMostAI();
            mDicAI[WinAIType.BuffExceptAI] = () => new BuffExceptAI();
            mDicAI[WinAIType.PriorSkillBuffAI] = () => new PriorSkillBuffAI();
            mDicAI[WinAIType.ForbidSkillBuffAI] = () => new ForbidSkillBuffAI();
            mDicAI[WinAIType.SkillLoseHpAI] = () => new SkillLoseHpAI();
            mDicAI[WinAIType.SkillByLevelAI] = () => new SkillByLevelAI();
            mDicAI[WinAIType.SkillRemainderMpAI] = () => new SkillRemainderMpAI();
            mDicAI[WinAIType.SkillLoseMpAI] = () => new SkillLoseMpAI();
        }

        /// <summary>
        /// A new node of the type, its aiType set to the type; null for None or an unknown type.
        /// </summary>
        public static WinAI Get(WinAIType _type)
        {
            // An empty map means InitAI has not run yet, so it runs here before the lookup.
            if (mDicAI.Count == 0)
            {
                InitAI();
            }
            Func<WinAI> creator;
            if (mDicAI.TryGetValue(_type, out creator))
            {
                WinAI ai = creator();
                // The type is stored on the node as its int value.
                ai.aiType = (int)_type;
                return ai;
            }
            // Any type with no entry gives null, so callers must check the result.
            return null;
        }
    }
}
