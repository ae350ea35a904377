/*
 * Reorders the candidate target list in place so the highest atk comes first; a null list is left
 * unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 攻击力最高的
	 */
	public class AtkHighestAI : WinAI {
		public AtkHighestAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.AtkHighestAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Descending because b is compared to a; List.Sort is unstable, so targets with
				// equal atk keep no set order.
				_targets.Sort((a,b)=>b.atk.CompareTo(a.atk));
			}
		}
	}
}
