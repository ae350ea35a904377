/*
 * Reorders the candidate target list in place so the lowest speed comes first; a null list is left
 * unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 速度最底
	 */
	public class SpeedLeastAI : WinAI {
		
		public SpeedLeastAI(){
		}
		
		public override WinAIType winAIType
		{
			get{ return WinAIType.SpeedLeastAI; }
		}
		
		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Ascending because a is compared to b; List.Sort is unstable, so targets with
				// equal speed keep no set order.
				_targets.Sort((a,b)=>a.speed.CompareTo(b.speed));
			}
		}
	}
}
