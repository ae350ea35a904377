/*
 * Reorders the candidate target list in place so the highest mpRate comes first; a null list is
 * left unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 蓝量最多的（百分比）
	 */
	public class MpHighestAI : WinAI {
		public MpHighestAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.MpHighestAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Descending because b is compared to a; List.Sort is unstable, so targets with
				// equal mpRate keep no set order.
				_targets.Sort((a,b)=>b.mpRate.CompareTo(a.mpRate));
			}
		}
	}
}
