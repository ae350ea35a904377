/*
 * Reorders the candidate target list in place so the lowest atk comes first; a null list is left
 * unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 攻击力最低的
	 */
	public class AtkLeastAI : WinAI {
		public AtkLeastAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.AtkLeastAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Ascending because a is compared to b; List.Sort is unstable, so targets with
				// equal atk keep no set order.
				_targets.Sort((a,b)=>a.atk.CompareTo(b.atk));
			}
		}
	}
}
