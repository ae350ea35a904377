/*
 * Reorders the candidate target list in place so the highest speed comes first; a null list is
 * left unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 速度最高
	 */
	public class SpeedHighestAI : WinAI {
		
		public SpeedHighestAI(){
		}
		
		public override WinAIType winAIType
		{
			get{ return WinAIType.SpeedHighestAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Descending because b is compared to a; List.Sort is unstable, so targets with
				// equal speed keep no set order.
				_targets.Sort((a,b)=>b.speed.CompareTo(a.speed));
			}
		}
	}
}
