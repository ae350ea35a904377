/*
 * Battle formulas and the static tables they read. WinFormula holds the wuxing, race and prayer
 * coefficient tables and the combat-power weights. Its Init maps base attributes to their rate
 * attributes, then starts the AI and skill setup. GetDamage decides dodge, crit and counter
 * scaling, calls SkillDamage for the amount, and rolls skill buffs through TriggleBuffBySkill. The
 * treatment and MP helpers build negative-value damages instead. Ratios are per mille of
 * AttributeRate, and every random roll draws from the Random the caller passes in.
 */
using System.Collections.Generic;
using System;

namespace DraviLix
{
    /// <summary>
    ///  五形的祈祷
    /// </summary>
    public struct WinWuXingPray
    {
        public int baseValue;
        public int addValue;
        public int levelStep;

        public WinWuXingPray( long _baseValue, long _addValue, long _levelStep )
        {
            baseValue = (int)_baseValue;
            addValue = (int)_addValue;
            levelStep = (int)_levelStep;
        }

        /// <summary>
        /// Grows by addValue once per full levelStep: baseValue 100, addValue 20, levelStep 10 and
        /// level 25 give 100 + 20 * 2 = 140. A levelStep of 0 throws DivideByZeroException.
        /// </summary>
        public int GetValue( int _level )
        {
            return baseValue + addValue * ( _level / levelStep );
        }

    }

    /// <summary>
    /// 各种战力系数和公式
    /// </summary>
    public class WinFormula
    {
        /// <summary>
        /// 合击伤害倍数
        /// </summary>
        public static int cooperativeRate = 0;

        /// <summary>
        /// The tables below are sized from wuXingCount, raceCount and prayCount when the type
        /// initializes. Static fields initialize in textual order, so those counts must stay
        /// declared above the arrays. Changing a count later does not resize the arrays.
        /// </summary>
        public WinFormula()
        {

        }

        #region 战斗数值计算公式 
        /// <summary>
        /// 五形个数
        /// </summary>
        public static int wuXingCount = 51;
        /// <summary>
        /// 种族个数
        /// </summary>
        public static int raceCount = 25;
        /// <summary>
        /// 祈祷个数
        /// </summary>
        public static int prayCount = 5;
        /// <summary>
        /// 死亡弹飞倍数
        /// </summary>
        public static int dieFlyMultiple = 5;

        /// <summary>
        /// 五行克制系数
        /// </summary>
        public static int[,] wuxingEffect = new int[wuXingCount, wuXingCount];

        /// <summary>
        /// 五行祈祷系数
        /// </summary>
        public static WinWuXingPray[,] wuxingPray = new WinWuXingPray[wuXingCount, prayCount];
        /// <summary>
        ///种族克制系数
        /// </summary>
        public static int[,] raceEffect = new int[raceCount, raceCount];


        /// <summary>
        /// 战力计算参数
        /// </summary>
        public static WinAttributeSet combatParamSet = new WinAttributeSet();

        /// <summary>
        /// 玩家属性战力系数
        /// </summary>
        public static Dictionary<WinAttributeType, Dictionary<WinAttributeType, int>> masterAttributeParam =
            new Dictionary<WinAttributeType, Dictionary<WinAttributeType, int>>();

        /// <summary>
        /// 宠物属性战力系数
        /// </summary>
        public static Dictionary<WinAttributeType, Dictionary<WinAttributeType, int>> partnerAttributeParam =
            new Dictionary<WinAttributeType, Dictionary<WinAttributeType, int>>();

        /// <summary>
        /// 宠物相对于玩家属性战力系数(星级决定的)
        /// </summary>
        public static Dictionary<WinAttributeType, Dictionary<WinAttributeType, int>> partnerStarAttributeParam =
            new Dictionary<WinAttributeType, Dictionary<WinAttributeType, int>>();

        public static int AssistPetCount = 4;//辅助精灵数量
        public static int ConbatPetCount = 10;//出战精灵数量
        public static int LevelUpPoint = 4000;//升级消耗功绩
        public static int QualityUpPoint = 8000;//品质提升需要的功绩
        /// <summary>
        /// Divisor for every per-mille ratio in this class: a coefficient of 1000 leaves a value
        /// unchanged and 1200 raises it by 20%. Random rolls use Next(AttributeRate), which gives 0
        /// to 999.
        /// </summary>
        public static int AttributeRate = 1000;//属性的倍率
        public static int BuffSpecRate = 100000;//属性颗粒度

        #endregion 


        #region 副属性
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Dictionary.Add throws on a duplicate key, so a second call to Init throws here,
            // before WinAIGet.InitAI and WinSkillGet.InitSkill run again.
            mDicRateWinAttribute.Add( WinAttributeType.maxhp, WinAttributeType.maxhprata );
            mDicRateWinAttribute.Add( WinAttributeType.maxmp, WinAttributeType.maxmprata );
            mDicRateWinAttribute.Add( WinAttributeType.atk, WinAttributeType.atkrata );
            mDicRateWinAttribute.Add( WinAttributeType.def, WinAttributeType.defrata );
            mDicRateWinAttribute.Add( WinAttributeType.speed, WinAttributeType.speedrata );
            mDicRateWinAttribute.Add( WinAttributeType.matk, WinAttributeType.matkrata );
            mDicRateWinAttribute.Add( WinAttributeType.mdef, WinAttributeType.mdefrata );
            mDicRateWinAttribute.Add( WinAttributeType.jinsheng, WinAttributeType.jinshengrata );
            mDicRateWinAttribute.Add( WinAttributeType.huifu, WinAttributeType.huifurata );
            mDicRateWinAttribute.Add( WinAttributeType.bisha, WinAttributeType.bisharata );
            mDicRateWinAttribute.Add( WinAttributeType.fanji, WinAttributeType.fanjirata );
            mDicRateWinAttribute.Add( WinAttributeType.mingzhong, WinAttributeType.mingzhongrata );
            mDicRateWinAttribute.Add( WinAttributeType.shanbi, WinAttributeType.shanbirata );
            WinAIGet.InitAI();
            WinSkillGet.InitSkill();
        }

        /// <summary>
        /// Filled only by Init; until Init runs, hasRateWinAttribute is false for every attribute.
        /// </summary>
        static private Dictionary<WinAttributeType, WinAttributeType> mDicRateWinAttribute = new Dictionary<WinAttributeType, WinAttributeType>();

        static public bool hasRateWinAttribute( WinAttributeType _type )
        {
            return mDicRateWinAttribute.ContainsKey( _type );
        }

        static public WinAttributeType GetRateWinAttribute( WinAttributeType _type )
        {
            WinAttributeType res = WinAttributeType.maxhprata;
            // On a miss TryGetValue sets res to the enum's default value, and that is what is
            // returned. Call hasRateWinAttribute to tell a miss from a real mapping.
            if( mDicRateWinAttribute.TryGetValue( _type, out res ) )
            {
                return res;
            }
            return res;
        }

        #endregion

        /// <summary>
        /// 生成一个Damage并填充值
        /// </summary>
        /// <param name="_attacker"></param>
        /// <param name="_target"></param>
        /// <param name="_skill"></param>
        /// <returns></returns>
        public static WinDamage GetDamage( WinPlayer _attacker, WinPlayer _target, WinSkill _skill,
            Random _random, DamageTriggle _dtriggle = DamageTriggle.none )
        {
            // A dead target gets no damage object at all: the caller receives null, not a miss.
            if( _target.isDie )
                return null;

            WinDamage wd = null;
            //判断攻击结果
            int mingzhong = _attacker.GetValue( WinAttributeType.mingzhong, _skill );
            int speed = _target.GetValue( WinAttributeType.speed );
            int shanbi = _target.GetValue( WinAttributeType.shanbi );
            // 伤害计算
            if( _skill.isMagic || _attacker.isCooperative
                || _target.IsShihua() || _target.IsHunShui() || _target.IsSwoon()
                || !JudgeShanbi( speed, shanbi, mingzhong, _random ) )
            {
                // Crit is rolled only for non-magic, non-cooperative hits, so magic and
                // cooperative damage always use DamageType.gongji.
                bool isbisha = false;
                //是否暴击
                if( !_skill.isMagic && !_attacker.isCooperative )
                {
                    int bisha = _attacker.GetValue( WinAttributeType.bisha, _skill );
                    isbisha = JudgeCrit( bisha, _random );
                }
                //最终伤害
                wd = new WinDamage( _target.id, isbisha ? DamageType.baoji : DamageType.gongji, _dtriggle );
                wd.value = SkillDamage( _attacker, _target, _skill, isbisha, _random );
                // Counter damage is scaled by the attacker's counterdamage per mille and rolls no
                // skill buffs: a 200 hit with counterdamage 500 becomes 200 * 500 / 1000 = 100.
                if( _dtriggle == DamageTriggle.fanji )
                {
                    long counterdamage = _attacker.GetValue( WinAttributeType.counterdamage, _skill );
                    wd.value = (int)( wd.value * counterdamage / AttributeRate );
                }
                else
                {
                    //添加技能buff
                    TriggleBuffBySkill( wd, _target, _skill, _random );
                }
            }
            else
            {
                //闪避
                wd = new WinDamage( _target.id, DamageType.shanbi, _dtriggle );
            }

            return wd;
        }

        static int GetWuXingRate( int _attackerWxID, WinPlayer _target )
        {
            // Starts from the table entry for the attacking wuxing against the target's wuxing;
            // both ids must be below wuXingCount.
            int rate = wuxingEffect[_attackerWxID, _target.wuxing];

            int tempwuxingpray = _target.GetValue( WinAttributeType.wuxingpray );
            if( tempwuxingpray > 0 )
            {
                int tempwxpvalue = GetWuxingPrayVlaue( _target.wuxing, tempwuxingpray );
                // A positive wuxingpray lowers the rate per mille: rate 1200 with a prayer value
                // of 200 gives 1200 * 800 / 1000 = 960.
                return rate * ( AttributeRate - tempwxpvalue ) / AttributeRate;
            }
            else
            {
                return rate;
            }
        }

        static int GetWuxingPrayVlaue( int wuxing, int _wuxingpray )
        {
            // The encoded value carries a row and a level, so 2035 selects wuxingPray row 2 and
            // passes 35 to GetValue. The row must be below prayCount, which makes 5000 and above
            // index past the table.
            int level = _wuxingpray / AttributeRate;
            int step = _wuxingpray % AttributeRate;
            return wuxingPray[wuxing, level].GetValue( step );
        }

        static int GetRaceRate( int _attacker, int _target )
        {
            return raceEffect[_attacker, _target];
        }

        /// <summary>
        /// 伤害计算公式
        /// </summary>
        /// <param name="_attacker">使用技能对象</param>
        /// <param name="_target">受击对象</param>
        /// <param name="_skill">使用技能</param>
        /// <param name="_isbisha">是否暴击</param>
        /// <returns></returns>
        static int SkillDamage( WinPlayer _attacker, WinPlayer _target, WinSkill _skill,
            bool _isbisha, Random _random )
        {
            long tempValue = 0;

            if( _skill.isMagic )
            {
                long attacker_matk = _attacker.GetValue( WinAttributeType.matk, _skill );
                long target_mdef = _target.GetValue( WinAttributeType.mdef );
                //削弱防御
                long subdefratio = _attacker.GetValue( WinAttributeType.subdefratio, _skill );
                // subdefratio strips that share of the target's magic defence before it is
                // subtracted, so 300 keeps 70%.
                target_mdef = target_mdef * ( AttributeRate - subdefratio ) / AttributeRate;
                long target_gudingshanghaik = _attacker.GetValue( WinAttributeType.gudingshanghai, _skill );
                long factor = attacker_matk - target_mdef + target_gudingshanghaik;

                long atk_jinsheng = _attacker.GetValue( WinAttributeType.jinsheng );
                long def_jinsheng = _target.GetValue( WinAttributeType.jinsheng );
                long jinshengXishu = 1000;
                // jinshengXishu is fixed at 1000, so this step leaves factor unchanged.
                factor = factor * jinshengXishu / AttributeRate;

                //五形克制系数
                int skillWxJudge = GetWuXingRate( _skill.wuxing, _target );
                // The magic path applies the skill's wuxing rate here and the attacker's wuxing
                // rate again after the branch.
                factor = factor * skillWxJudge / AttributeRate;

                //法术倍数
                long attackMul = _attacker.GetValue( WinAttributeType.matkbeishu, _skill );
                //减伤比
                long decMul = _target.GetValue( WinAttributeType.mmiaoshangxiaoguo );
                // Each step divides in integer arithmetic, so truncation happens at every
                // division. Next(950, 1050) gives 950 to 1049, a spread of -5% to about +5%.
                tempValue = factor * ( AttributeRate + attackMul - decMul ) / AttributeRate * _random.Next( 950, 1050 ) / AttributeRate;

            }
            else
            {
                long attacker_atk = _attacker.GetValue( WinAttributeType.atk, _skill );
                // Attack above 480 counts only 30%: 680 becomes 480 + 200 * 3 / 10 = 540. Defence
                // gets the same soft cap after the defence cut.
                if( attacker_atk >= 480 )
                {
                    attacker_atk = 480 + ( attacker_atk - 480 ) * 3 / 10;
                }

                long target_def = _target.GetValue( WinAttributeType.def );
                //削弱防御
                long subdefratio = _attacker.GetValue( WinAttributeType.subdefratio, _skill );
                target_def = target_def * ( AttributeRate - subdefratio ) / AttributeRate;
                if( target_def >= 480 )
                {
                    target_def = 480 + ( target_def - 480 ) * 3 / 10;
                }
                long target_gudingshanghaik = _attacker.GetValue( WinAttributeType.gudingshanghai, _skill );

                // With attack 540, defence 100 and no fixed damage, this gives 540 * 540 * 3 /
                // (540 + 300) = 874800 / 840 = 1041 after truncation. If attack and defence are
                // both 0 this divides by zero.
                long factor = attacker_atk * attacker_atk * 3 / ( attacker_atk + target_def * 3 ) + target_gudingshanghaik;

                //攻击倍数
                long attackMul = _attacker.GetValue( WinAttributeType.atkbeishu, _skill );
                //减伤比
                long decMul = _target.GetValue( WinAttributeType.miaoshangxiaoguo );
                //最终结果去下限
                tempValue = factor * ( AttributeRate + attackMul - decMul ) / AttributeRate * _random.Next( 900, 1100 ) / AttributeRate;

                //断定"暴击" 不触发伤害就加成
                if( _isbisha )
                {
                    // Crit multiplies by 3/2 after the random roll, and the defence halving
                    // follows, so a crit on a defending target gives about three quarters of the
                    // base.
                    tempValue = tempValue * 3 / 2;
                }

                //防御状态
                if( _target.isDefense )
                {
                    tempValue /= 2;
                }
            }
            //五形克制系数 种族克制系数
            long wxJudge = GetWuXingRate( _attacker.wuxing, _target );
            long raceJudge = GetRaceRate( _attacker.race, _target.race );

            // Both multipliers are per mille and applied in sequence: 1041 with wuxing 1200 and
            // race 1000 gives 1249.
            tempValue = tempValue * wxJudge / AttributeRate * raceJudge / AttributeRate;

            long damagereduction = _target.GetValue( WinAttributeType.damagereduction, _skill );
            if( damagereduction != 0 )
            {
                // damagereduction is per mille, so 250 keeps 75% of the value.
                tempValue = (int)( tempValue * ( AttributeRate - damagereduction ) / AttributeRate );
            }

            return Math.Max( 1, (int)tempValue );
        }


        //闪避
        /// <summary>
        /// 闪避判定
        /// </summary>
        public static bool JudgeShanbi( int _defSpeed, int _defShanbi, int _atkMingzhong, Random _random )
        {
            // Dodge chance per mille is the target's shanbi minus twice the attacker's mingzhong,
            // capped at 660, and forced to 900 once shanbi reaches 5000. With shanbi 300 and
            // mingzhong 50 the chance is 200, and rolls 0 to 200 pass, 201 in 1000. A negative
            // chance never dodges.
            int shanbi = Math.Min( _defShanbi - _atkMingzhong * 2, 660 );
            if( _defShanbi >= 5000 )
                shanbi = 900;
            return shanbi >= _random.Next( AttributeRate );
        }

        static public bool JudgeCrit( int _atkBoji, Random _random )
        {
            //暴击
            int bisha = Math.Min( _atkBoji, 750 );
            if( _atkBoji >= 5000 )
                bisha = 1000;
            return bisha >= _random.Next( AttributeRate );
        }

        //反击
        static public bool JudgeFanJi( WinPlayer _fanjier, Random _random )
        {
            // There is no cap here: fanji 999 or more always counters, and fanji 0 still counters
            // on a roll of 0.
            int fanji = _fanjier.GetValue( WinAttributeType.fanji );
            return fanji >= _random.Next( AttributeRate );
        }

        //逃跑
        /// <summary>
        /// 逃跑判定
        /// </summary>
        static public bool JudgeEscapeSuccess( Random _random )
        {
            // Always returns true without drawing from _random, so it does not advance the random
            // sequence.
            return true;
        }

        /// <summary>
        /// 治疗
        /// </summary>
        /// <param name="_attacker"></param>
        /// <param name="_target"></param>
        /// <param name="_skill"></param>
        /// <returns></returns>
        public static WinDamage GetTreatment( WinPlayer _attacker, WinPlayer _target, WinSkill _skill, Random _random )
        {
            WinDamage wd = null;

            long matk = _attacker.GetValue( WinAttributeType.matk, _skill );
            long gdsh = _attacker.GetValue( WinAttributeType.gudingshanghai, _skill );
            long zlxg = _attacker.GetValue( WinAttributeType.zhiliaoxiaoguo, _skill );
            long t_huifu = _target.GetValue( WinAttributeType.huifu );

            // Multiplying by 0.5 makes this double arithmetic, so the divisions do not truncate
            // until the final cast. With gdsh 100, matk 200, huifu 100 and zhiliaoxiaoguo 0: (100
            // + 100) * 1000 / 1000 * 1000 / 1000 = 200.
            int damage = (int)( ( ( gdsh + matk * 0.5 ) * ( t_huifu * 10 ) / AttributeRate * ( AttributeRate + zlxg ) / AttributeRate ) );

            //生成治疗值
            wd = new WinDamage( _target.id, DamageType.gongji );
            // Healing is stored as a negative value, at least 1 in size, on a gongji damage.
            wd.value = -Math.Max( 1, damage );

            if( _skill != null )
                TriggleBuffBySkill( wd, _target, _skill, _random );

            return wd;
        }

        /// <summary>
        /// 百分比补血
        /// </summary>
        /// <returns></returns>
        public static WinDamage GetTreatmentByRate( WinPlayer _attacker, WinPlayer _target, WinSkill _skill, Random _random )
        {
            WinDamage wd = null;

            long gudingshanghai = _attacker.GetValue( WinAttributeType.gudingshanghai, _skill );

            // Heals a per-mille share of the target's maxHp: maxHp 5000 with gudingshanghai 200
            // gives 1000, stored as -1000. No skill buffs are rolled.
            int damage = (int)( _target.maxHp * gudingshanghai / AttributeRate );

            wd = new WinDamage( _target.id, DamageType.gongji );
            wd.value = -Math.Max( 1, damage );

            return wd;
        }

        /// <summary>
        /// 百分比补Mp
        /// </summary>
        /// <returns></returns>
        public static WinDamage GetMpByRate( WinPlayer _attacker, WinPlayer _target, WinSkill _skill, Random _random )
        {
            WinDamage wd = null;

            long gudingshanghai = _attacker.GetValue( WinAttributeType.exgudingshanghai, _skill );

            // Same pattern for mana, using exgudingshanghai and writing to submp rather than
            // value, which this method leaves untouched.
            int damage = (int)( _target.maxMp * gudingshanghai / AttributeRate );

            wd = new WinDamage( _target.id, DamageType.gongji );
            wd.submp = -Math.Max( 1, damage );

            return wd;
        }

        public static void TriggleBuffBySkill( WinDamage _wd, WinPlayer _target, WinSkill _skill, Random _random )
        {
            foreach( WinBuffData data in _skill.buffList )
            {
                // triggerRate is per mille, so 300 applies on rolls 0 to 299. A second roll is
                // drawn only when the buff has a resistance attribute. The buff then lands when
                // that roll reaches the target's resistance value, so resistance 400 blocks 40%.
                if( _random.Next( AttributeRate ) < data.triggerRate )
                {
                    if( data.kangAttributeType == WinAttributeType.none || _random.Next( AttributeRate ) >= _target.GetValue( data.kangAttributeType ) )
                        _wd.AddBuff( data.buffID, data.round, data.addValue );
                }
            }
        }

        public static int GetCombatValue( WinAttributeSet _set )
        {
            int res = 0;

            foreach( KeyValuePair<WinAttributeType, int> pair in combatParamSet )
            {
                // Weighted sum over the attributes listed in combatParamSet; attributes absent
                // from it add nothing, and the sum is kept in int.
                res += _set.GetAttributeValue( pair.Key ) * pair.Value;
            }

            return res;
        }

        /// <summary>
        /// 获取玩家或宠物属性系数表
        /// </summary>
        /// <param name="_isMaster"></param>
        /// <param name="_attri"></param>
        /// <returns></returns>
        public static Dictionary<WinAttributeType, int> GetDicParam( bool _isMaster, WinAttributeType _attri )
        {
            Dictionary<WinAttributeType, int> ret;
            // Looks in the master table when _isMaster is true and in the partner table otherwise.
            // A missing attribute returns null, so callers must check.
            if( _isMaster && masterAttributeParam.TryGetValue( _attri, out ret ) )
            {
                return ret;
            }
            else if( !_isMaster && partnerAttributeParam.TryGetValue( _attri, out ret ) )
            {
                return ret;
            }
            return null;
        }

        public static Dictionary<WinAttributeType, int> GetPartnerStarDicParam( WinAttributeType _attri )
        {
            Dictionary<WinAttributeType, int> ret;
            if( partnerStarAttributeParam.TryGetValue( _attri, out ret ) )
            {
                return ret;
            }
            return null;
        }
    }
}
