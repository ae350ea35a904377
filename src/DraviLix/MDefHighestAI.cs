/*
 * Reorders the candidate target list in place so the highest mdef comes first; a null list is left
 * unchanged.
 */
using System;

namespace DraviLix
{
	/**
	 * 优先攻击 每抗最高的
	 */
	public class MDefHighestAI : WinAI {
		public MDefHighestAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.MDefHighestAI; }
		}

		override public void OnInit(){
		}
		
		override public void OnGetTargets(System.Collections.Generic.List<WinPlayer> _targets,WinCombat _wincombat,WinPlayer _wp,WinSkill _sk){
			if(_targets != null){
				// Descending because b is compared to a; List.Sort is unstable, so targets with
				// equal mdef keep no set order.
				_targets.Sort((a,b)=>b.mdef.CompareTo(a.mdef));
			}
		}
	}
}
