/*
 * Reorders the candidate target list in place so the lowest def comes first; a null list is left
 * unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 防御最低的
	 */
	public class DefLeastAI : WinAI {
		public DefLeastAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.DefLeastAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Ascending because a is compared to b; List.Sort is unstable, so targets with
				// equal def keep no set order.
				_targets.Sort((a,b)=>a.def.CompareTo(b.def));
			}
		}
	}
}
