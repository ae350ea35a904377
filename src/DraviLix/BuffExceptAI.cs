/*
 * Removes every candidate for which hasBuff is true for the configured buff ids. It then orders
 * the rest by each one's reSetRadomValue, which ReSetRadom refreshes first.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
	/**
	 * 优先选择没有指定BuffID列表的目标
	 */
	public class BuffExceptAI : WinAI {
		/// <summary>
		/// Filled in OnInit from the comma-separated param; int.Parse throws on a non-numeric
		/// entry.
		/// </summary>
		List<int> mListExceptBuff = new List<int>();

		public BuffExceptAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.BuffExceptAI; }
		}

		override public void OnInit(){
			if(!string.IsNullOrEmpty(param)){
				string[] _ss = param.Split(WinUtils.defineCommaSplitChar,StringSplitOptions.RemoveEmptyEntries);
				foreach(string _str in _ss){
					mListExceptBuff.Add(int.Parse(_str));
				}
			}
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				//除去 那些有这些状态的AI单位
				_targets.RemoveAll((a)=>a.hasBuff(mListExceptBuff));
				// If every candidate carries a listed buff, the list is now empty and both loops
				// do nothing.
				foreach(WinPlayer p in _targets){
					p.ReSetRadom();
				}
				//排序
				_targets.Sort((a,b)=>{
					if(a == b) return 0;
					return a.reSetRadomValue.CompareTo(b.reSetRadomValue);
				});
			}
		}
	}
}
