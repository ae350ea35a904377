/*
 * Scripts skill casts by turn. OnInit splits param on semicolons into UseSkillNode entries of
 * turn, skill id and target, then sorts them by turn. Each OnTurnAI call drops past entries and
 * casts the earliest remaining one if its turn is the current turn. The target id is looked up in
 * the opposing camp, and the command goes out without targets when no player matches.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
	/**
	 * 精灵自己的Ai（主要是BOOS精灵的释放）
	 * param
	 * turn(回合数),SkillId(技能ID),target(敌方目标ID) 多组用分号拆分
	 */
	public class NormalAI : WinAI {
		/// <summary>
		/// Kept in ascending turnCount order, since RemoveAll preserves order, so index 0 is the
		/// next scheduled cast.
		/// </summary>
		List<UseSkillNode> mListSkill = new List<UseSkillNode>(); 

		public NormalAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.NormalAI; }
		}

		override public void OnInit(){
			if(!string.IsNullOrEmpty(param)){
				string[] _ss = param.Split(WinUtils.defineSemicolonSplitChar,StringSplitOptions.RemoveEmptyEntries);
				foreach(string _str in _ss){
					UseSkillNode _ntemp = UseSkillNode.NewUseSkillNode(_str);
					if(_ntemp != null){
						mListSkill.Add(_ntemp);
					}
				}
				//排序
				mListSkill.Sort((a,b)=>a.turnCount.CompareTo(b.turnCount));
			}
		}
		
		override public WinAIParam OnTurnAI(WinCombat _wincombat,WinPlayer _wp, WinAIParam _aiParam){
			//判断回合数
			mListSkill.RemoveAll((a)=>a.turnCount < _wincombat.nowCombatTurn );
			// Example: with entries for turns 2 and 5 at turn 3, only the turn-5 entry remains,
			// and it does not fire yet.
			if(mListSkill.Count > 0){
				UseSkillNode _useskill = mListSkill[0];
				// Only index 0 is checked, so when several entries share a turn, at most one fires
				// per call.
				if(_useskill.turnCount == _wincombat.nowCombatTurn){
					WinSkillCommand _c =new WinSkillCommand();
					_c.playerid = _wp.id;
					_c.skillid = _useskill.skillid;
					// Enemy units target the Partner camp; any other camp maps to Enemy.
					WinCombatCamp _ccamp = ((int)_wp.camp == (int)WinCombatCamp.Enemy ? WinCombatCamp.Partner :WinCombatCamp.Enemy);
					WinPlayer _wptemp = _wincombat.FindPlayer(_ccamp,_useskill.target);
					if(_wptemp != null){
						_c.targets = new List<long>();
						_c.targets.Add(_wptemp.id);
					}
					_wincombat.OnCommand(_c);
					return new WinAIParam(1);
				}
			}
			return new WinAIParam(0);
		}

		class UseSkillNode{
			public int turnCount;
			public int skillid;
			public int target;
			public UseSkillNode(){}

			/// <summary>
			/// Returns null for a group with fewer than three comma-separated fields, which OnInit
			/// skips. Extra fields are ignored, and a non-numeric field makes int.Parse throw.
			/// </summary>
			public static UseSkillNode NewUseSkillNode(string _str){
				string[] _ss = _str.Split(WinUtils.defineCommaSplitChar,StringSplitOptions.RemoveEmptyEntries);
				if(_ss.Length >= 3){
					UseSkillNode node = new UseSkillNode();
					node.turnCount = int.Parse(_ss[0]);
					node.skillid = int.Parse(_ss[1]);
					node.target = int.Parse(_ss[2]);
					
					return node;
				}
				return null;
			}
		}
	}
}
