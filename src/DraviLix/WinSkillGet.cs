/*
 * Keeps one factory per skill type in a static table and builds a fresh skill from it on each
 * request. InitSkill fills the table. Get fills it on first use when it is still empty, then looks
 * up the type and calls its factory. Because factories are stored rather than instances, no two
 * callers ever receive the same skill object.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// Makes the skill of a WinSkillType.
    /// </summary>
    public static class WinSkillGet
    {
        /// <summary>
        /// Static, so one table is shared by every caller. An empty table is what tells Get that
        /// InitSkill has not run yet.
        /// </summary>
        private static Dictionary<WinSkillType, Func<WinSkill>> mDicSkill = new Dictionary<WinSkillType, Func<WinSkill>>();

        /// <summary>
        /// Registers every skill type; WinFormula.Init calls it, and Get calls it if that has not
        /// happened yet.
        /// </summary>
        public static void InitSkill()
        {
            // Clearing first makes a second call rebuild the table rather than add to it. The
            // indexer assignments below overwrite an existing key instead of throwing as Add
            // would.
            mDicSkill.Clear();
            mDicSkill[WinSkillType.Normal] = () => new NormalSkill();
            mDicSkill[WinSkillType.PassiveCombatSkill] = () => new PassiveCombatSkill();
            mDicSkill[WinSkillType.XiShengSkill] = () => new XiShengSkill();
            // The ZhanShaSkill type is built by the class ZhaShaSkill.
            mDicSkill[WinSkillType.ZhanShaSkill] = () => new ZhaShaSkill();
            mDicSkill[WinSkillType.ZhiLiaoSkill] = () => new ZhiLiaoSkill();
            mDicSkill[WinSkillType.ZhanHouSkill] = () => new ZhanHouSkill();
            mDicSkill[WinSkillType.NoDamageSkill] = () => new NoDamageSkill();
            mDicSkill[WinSkillType.FuHuoSkill] = () => new FuHuoSkill();
            mDicSkill[WinSkillType.XiXueSkill] = () => new XiXueSkill();
            mDicSkill[WinSkillType.MySelfBuffSkill] = () => new MySelfBuffSkill();
            mDicSkill[WinSkillType.SubMpSkill] = () => new SubMpSkill();
            mDicSkill[WinSkillType.AnShaSkill] = () => new AnShaSkill();
            mDicSkill[WinSkillType.HpAddSkill] = () => new HpAddSkill();
            mDicSkill[WinSkillType.HpRateSkill] = () => new HpRateSkill();
            mDicSkill[WinSkillType.MpRateSkill] = () => new MpRateSkill();
            mDicSkill[WinSkillType.MpAddSkill] = () => new MpAddSkill();
            mDicSkill[WinSkillType.HpMpAddSkill] = () => new HpMpAddSkill();
            mDicSkill[WinSkillType.HpMpRateSkill] = () => new HpMpRateSkill();
            mDicSkill[WinSkillType.BuffTriggleRateSkill] = () => new BuffTriggleRateSkill();
            mDicSkill[WinSkillType.LuanSheSkill] = () => new LuanSheSkill();
            mDicSkill[WinSkillType.BenJiSkill] = () => new BenJiSkill();
            mDicSkill[WinSkillType.GlobalMySkill] = () => new GlobalMySkill();
            mDicSkill[WinSkillType.GlobalOtherSkill] = () => new GlobalOtherSkill();
            mDicSkill[WinSkillType.GlobalAllSkill] = () => new GlobalAllSkill();
            mDicSkill[WinSkillType.BoomSkill] = () => new BoomSkill();
            mDicSkill[WinSkillType.ZuiJiSkill] = () => new ZuiJiSkill();
            mDicSkill[WinSkillType.NewBieSkill] = () => new NewBieSkill();
        }

        /// <summary>
        /// A new skill of the type, or null for an unknown type.
        /// </summary>
        public static WinSkill Get(WinSkillType _type)
        {
            if (mDicSkill.Count == 0)
            {
                InitSkill();
            }
            Func<WinSkill> creator;
            if (mDicSkill.TryGetValue(_type, out creator))
            {
                return creator();
            }
            // A type with no registered factory yields null, so callers have to check the result
            // before using it.
            return null;
        }
    }
}
