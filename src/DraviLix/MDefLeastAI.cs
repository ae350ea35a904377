/*
 * Reorders the candidate target list in place so the lowest mdef comes first; a null list is left
 * unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 每抗最低的
	 */
	public class MDefLeastAI : WinAI {
		public MDefLeastAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.MDefLeastAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Ascending because a is compared to b; List.Sort is unstable, so targets with
				// equal mdef keep no set order.
				_targets.Sort((a,b)=>a.mdef.CompareTo(b.mdef));
			}
		}
	}
}
