/*
 * Orders candidate targets so the one with the largest GetPlayerNumByTargets count comes first,
 * using the skill's attackRange and containDie. Ties are broken by each target's reSetRadomValue.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击人数最多的
	 */
	public class AttackCountMostAI : WinAI {
		public AttackCountMostAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.AttackCountMostAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			// A null or empty list is skipped; past this check _wincombat and _sk are
			// dereferenced, so both must be non-null.
			if(_targets != null && _targets.Count > 0){
				System.Collections.Generic.Dictionary<WinPlayer, int> _hashcount = new System.Collections.Generic.Dictionary<WinPlayer, int>();
				foreach(WinPlayer p in _targets){
					// Refreshed before sorting so the tie-break value the comparator reads is set
					// for this call.
					p.ReSetRadom();
					_hashcount[p] = _wincombat.GetPlayerNumByTargets(_targets,p,_sk.attackRange,_sk.containDie);
				}
				_targets.Sort((a,b)=>{
					if(a == b) return 0;
					int _ia;
					_hashcount.TryGetValue(a,out _ia);
					int _ib;
					_hashcount.TryGetValue(b,out _ib);
					// A larger count sorts first: counts 3 for a and 1 for b give 1.CompareTo(3) =
					// -1, which puts a ahead.
					if(_ia != _ib) return _ib.CompareTo(_ia);
					return a.reSetRadomValue.CompareTo(b.reSetRadomValue);
				});
			}
		}
	}
}
