/*
 * Checks whether any target of the pending skill has no buff from the configured list. If hasBuff
 * is true for every target, it casts the unit's defineSkill instead and returns 1; otherwise it
 * returns 0 and sends nothing.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
	/**
	 * 禁用当前技能 如果选择敌人全部的带有指定Buff
	 * param 目标带buff id
	 */
	public class ForbidSkillBuffAI : WinAI {
		/// <summary>
		/// Buff ids parsed from the comma-separated param in OnInit; int.Parse throws on a
		/// non-numeric entry.
		/// </summary>
		List<int> mListExceptBuff = new List<int>();
		
		public ForbidSkillBuffAI(){
		}
		
		public override WinAIType winAIType
		{
			get{ return WinAIType.ForbidSkillBuffAI; }
		}
		
		override public void OnInit(){
			if(!string.IsNullOrEmpty(param)){
				string[] _ss = param.Split(WinUtils.defineCommaSplitChar,StringSplitOptions.RemoveEmptyEntries);
				foreach(string _str in _ss){
					mListExceptBuff.Add(int.Parse(_str));
				}
			}
		}
		
		override public WinAIParam OnTurnAI(WinCombat _wincombat,WinPlayer _wp, WinAIParam _aiParam){
			bool _isok = false;
			// _aiParam.param holds the pending skill's id; when FindSkill returns null, the check
			// runs over the other camp's player list instead.
			WinSkill sk =_wp.FindSkill(_aiParam.param);
			System.Collections.Generic.List<WinPlayer> _targets =  sk == null ? _wincombat.GetOtherCampPlayerList(_wp.camp, false) :_wincombat.GetTargetPlayerBySelectType(_wp,sk);
			for(int i = 0 ;i < _targets.Count; ++i){
				if(!_targets[i].hasBuff(mListExceptBuff)){
					_isok = true;
					break;
				}
			}
			// An empty target list also leaves _isok false, so it triggers the fallback cast.
			if(!_isok){
				//再默认发一下技能
				WinSkillCommand _c =new WinSkillCommand();
				_c.playerid = _wp.id;
				_c.skillid = _wp.defineSkill.skillID;
				_wincombat.OnCommand(_c);
				return new WinAIParam(1);
			}
			return new WinAIParam(0);
		}
	}
}
