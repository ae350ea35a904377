/*
 * Moves candidates for which hasBuff is true for the configured buff ids ahead of the rest. Each
 * candidate maps to key 0 or 1, and the list is sorted ascending on that key.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
	/**
	 * 释放技能时 某个buff优先选择目标
	 * param buffid1,buffid2,buffid3
	 */
	public class PriorSkillBuffAI : WinAI {
		/// <summary>
		/// Parsed in OnInit from comma-separated param; an empty param leaves it empty.
		/// </summary>
		List<int> mListHopeBuff = new List<int>();
		
		public PriorSkillBuffAI(){
		}
		
		public override WinAIType winAIType
		{
			get{ return WinAIType.PriorSkillBuffAI; }
		}
		
		override public void OnInit(){
			if(!string.IsNullOrEmpty(param)){
				string[] _ss = param.Split(WinUtils.defineCommaSplitChar,StringSplitOptions.RemoveEmptyEntries);
				foreach(string _str in _ss){
					mListHopeBuff.Add(int.Parse(_str));
				}
			}
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				//排序
				_targets.Sort((a,b)=>{
					// Only two ranks exist, and List.Sort is unstable, so order within each group
					// is not preserved.
					int _intA = a.hasBuff(mListHopeBuff)  ? 0 : 1;
					int _intB = b.hasBuff(mListHopeBuff)  ? 0 : 1; 
					return _intA.CompareTo(_intB);
				});
			}
		}
	}
}
