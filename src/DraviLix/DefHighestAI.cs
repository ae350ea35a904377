/*
 * Reorders the candidate target list in place so the highest def comes first; a null list is left
 * unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 每防最高的
	 */
	public class DefHighestAI : WinAI {
		public DefHighestAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.DefHighestAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Descending because b is compared to a; List.Sort is unstable, so targets with
				// equal def keep no set order.
				_targets.Sort((a,b)=>b.def.CompareTo(a.def));
			}
		}
	}
}
