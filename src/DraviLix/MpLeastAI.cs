/*
 * Reorders the candidate target list in place so the lowest mpRate comes first; a null list is
 * left unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 蓝量最少的（百分比）
	 */
	public class MpLeastAI : WinAI {
		
		public MpLeastAI(){
		}
		
		public override WinAIType winAIType
		{
			get{ return WinAIType.MpLeastAI; }
		}
		
		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Ascending because a is compared to b; List.Sort is unstable, so targets with
				// equal mpRate keep no set order.
				_targets.Sort((a,b)=>a.mpRate.CompareTo(b.mpRate));
			}
		}
	}
}
