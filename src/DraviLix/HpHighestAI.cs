/*
 * Reorders the candidate target list in place so the highest hpRate comes first; a null list is
 * left unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 血量最多的（百分比）
	 */
	public class HpHighestAI : WinAI {
		public HpHighestAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.HpHighestAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Descending because b is compared to a; List.Sort is unstable, so targets with
				// equal hpRate keep no set order.
				_targets.Sort((a,b)=>b.hpRate.CompareTo(a.hpRate));
			}
		}
	}
}
