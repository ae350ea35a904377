/*
 * Defines WinBuffData (a buff's configuration), WinSpecialBuffPlus (adjustments merged into it)
 * and WinBuff, the runtime base that the other buff classes extend. A WinBuff binds one
 * WinBuffData to its maker and target controllers, counts rounds through UpdateBuff, and exposes
 * virtual hooks for attach, effect, damage and removal. By default, attaching adds addValue to
 * attributeType on the target controller and removal subtracts it. A subclass overriding one side
 * must keep the pair balanced.
 */
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 特殊buff在战斗开始前属性的调整 针对服手动放置的符文调整
    /// </summary>
    public class WinSpecialBuffPlus
    {
        /// <summary>
        /// Only entries whose buffid equals WinBuffData.buffID are applied.
        /// </summary>
        public int buffid;
        public int ratePlus;
        public int roundPlus;
        public int valuePlus;
    }

    public class WinBuffData
    {
        public int buffID;
        public int buffLevel;
        public int buffSeries;

        public WinBuffType buffType;
        public WinBuffTriggerType buffTriggerType;
        public WinBuffEffectType buffEffectType;
        public WinAttributeType attributeType;
        public WinAttributeType kangAttributeType;

        /// <summary>
        /// The base WinBuff uses this as an attribute delta; several subclasses reinterpret it.
        /// </summary>
        public int addValue;
        /// <summary>
        /// Round limit checked by CanRemove; zero or less means the buff never expires by count.
        /// </summary>
        public int round;
        public int triggerRate;
        public bool onAtStart;

        /// <summary>
        /// 给特殊buff增加加成 使用 试用生效
        /// </summary>
        /// <param name="_plusList"></param>
        public void AddPlus(List<WinSpecialBuffPlus> _plusList)
        {
            if (_plusList == null)
            {
                return;
            }
            foreach (var _plus in _plusList)
            {
                if (_plus.buffid != this.buffID)
                {
                    continue;
                }
                this.addValue += _plus.valuePlus;
                this.round += _plus.roundPlus;
                this.triggerRate += _plus.ratePlus;
            }
        }
    }

    public class WinBuff
    {
        /// <summary>
        /// A shared reference to the configuration, not a copy.
        /// </summary>
        protected WinBuffData mWinBuffData;
        protected WinBuffCtrl mMakerBuffCtrl;
        protected WinBuffCtrl mTargeterBuffCtrl;
        /// <summary>
        /// Set only when the maker controller is a WinPlayer, otherwise null; mTargeter follows the
        /// same rule.
        /// </summary>
        protected WinPlayer mMaker;
        protected WinPlayer mTargeter;
        /// <summary>
        /// Count of matching UpdateBuff calls since the last Reset.
        /// </summary>
        private int mNowRound;

        protected WinBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter)
        {
            mWinBuffData = _buffdata;
            mMakerBuffCtrl = _maker;
            mTargeterBuffCtrl = _targeter;
            if (mMakerBuffCtrl is WinPlayer)
            {
                mMaker = mMakerBuffCtrl as WinPlayer;
            }
            if (mTargeterBuffCtrl is WinPlayer)
            {
                mTargeter = mTargeterBuffCtrl as WinPlayer;
            }
            // Reset calls the virtual OnReset from this base constructor. An override therefore
            // runs before the derived constructor body and sees that class's fields at their
            // defaults.
            Reset();
        }

        public int round
        {
            get { return mNowRound; }
        }
        public int leftRound
        {
            // For example, a limit of 3 with 1 round counted leaves 2. With no limit (round 0 or
            // less), the result is zero or negative.
            get { return mWinBuffData.round - round; }
        }
        public WinBuffEffectType buffEffectType
        {
            get { return mWinBuffData.buffEffectType; }
        }
        public int buffID
        {
            get { return mWinBuffData.buffID; }
        }
        public int buffLevel
        {
            get { return mWinBuffData.buffLevel; }
        }
        public int buffSeries
        {
            get { return mWinBuffData.buffSeries; }
        }
        public int maxRound
        {
            get { return mWinBuffData.round; }
        }
        public int addValue
        {
            get { return mWinBuffData.addValue; }
        }
        public WinAttributeType attributeType
        {
            get { return mWinBuffData.attributeType; }
        }
        public WinAttributeType kangAttributeType
        {
            get { return mWinBuffData.kangAttributeType; }
        }

        public void Reset()
        {
            mNowRound = 0;
            OnReset();
        }
        protected virtual void OnReset()
        {
        }
        /// <summary>
        /// Snapshot of the id, the rounds counted so far and addValue.
        /// </summary>
        public WinPbBuff GetWinPbBuff()
        {
            var pbBuff = new WinPbBuff();
            pbBuff.configid = buffID;
            pbBuff.round = mNowRound;
            pbBuff.addvalue = addValue;
            return pbBuff;
        }
        public virtual void OnAddBuff()
        {
            if (mTargeterBuffCtrl != null)
            {
                mTargeterBuffCtrl.AddAttributeValue(mWinBuffData.attributeType, mWinBuffData.addValue);
            }
        }
        /// <summary>
        /// Advances the round counter and calls OnUpdateBuff only when the trigger type matches;
        /// the return value says whether it did.
        /// </summary>
        public bool UpdateBuff(WinBuffTriggerType _type)
        {
            if (mWinBuffData.buffTriggerType == _type)
            {
                mNowRound++;
                OnUpdateBuff();
                return true;
            }
            return false;
        }
        protected virtual void OnUpdateBuff()
        {
        }
        /// <summary>
        /// For example, with round 2, this becomes true after the second matching UpdateBuff call.
        /// </summary>
        public virtual bool CanRemove()
        {
            if (mWinBuffData.round <= 0)
            {
                return false;
            }
            return mNowRound >= mWinBuffData.round;
        }
        public virtual List<WinDamage> OnBuffEffect()
        {
            return null;
        }
        /// <summary>
        /// A null return means no extra damage entry; subclasses return one to add it.
        /// </summary>
        public virtual WinDamage OnBeAttackDamage(WinPlayer _targeter, WinCombat _combat, WinPlayer _player, WinSkill _winskill, WinDamage _damage)
        {
            return null;
        }
        public virtual List<WinDamage> OnTransAttackDamage(WinPlayer _player, WinCombat _combat, WinSkill _winskill, WinDamage _damage)
        {
            return null;
        }
        /// <summary>
        /// Must undo OnAddBuff; both read the same addValue, so that field should not change while
        /// the buff is attached.
        /// </summary>
        public virtual void OnRemoveBuff()
        {
            if (mTargeterBuffCtrl != null)
            {
                mTargeterBuffCtrl.AddAttributeValue(mWinBuffData.attributeType, -mWinBuffData.addValue);
            }
        }
    }

    public class WinBuffAddResult
    {
        public WinBuff addBuff;
        public WinBuff removeBuff;
    }
}
