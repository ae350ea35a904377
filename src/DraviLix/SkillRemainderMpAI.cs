/*
 * Keeps the pending skill only if some target's mpRate is at or above the configured floor. If
 * none qualifies, including when the target list is empty, it casts the unit's defineSkill instead
 * and returns 1; otherwise it returns 0.
 */
namespace DraviLix
{
	/**
	 * 禁用当前技能  如果选择的目标蓝量全部低于下限
	 * param 完成蓝量进度（百分比）
	 */
	public class SkillRemainderMpAI : WinAI {
		/// <summary>
		/// Parsed with the invariant culture, so the decimal separator is a dot; stays 0 when param
		/// is empty.
		/// </summary>
		float mMinMpRate;

		public SkillRemainderMpAI(){
		}
		
		public override WinAIType winAIType
		{
			get{ return WinAIType.SkillRemainderMpAI; }
		}
		
		override public void OnInit(){
			if(!string.IsNullOrEmpty(param)){
				mMinMpRate = float.Parse(param, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		
		override public WinAIParam OnTurnAI(WinCombat _wincombat,WinPlayer _wp, WinAIParam _aiParam){
			bool _isok = false;
			WinSkill sk =_wp.FindSkill(_aiParam.param);
			System.Collections.Generic.List<WinPlayer> _targets =  sk == null ? _wincombat.GetOtherCampPlayerList(_wp.camp, false) :_wincombat.GetTargetPlayerBySelectType(_wp,sk);
			for(int i = 0 ;i < _targets.Count; ++i){
				// Example: with floor 40 and targets at 10 and 40, the second passes because the
				// test is inclusive.
				if(_targets[i].mpRate >= mMinMpRate){
					_isok = true;
					break;
				}
			}
			if(!_isok){
				//再默认发一下技能
				WinSkillCommand _c =new WinSkillCommand();
				_c.playerid = _wp.id;
				_c.skillid = _wp.defineSkill.skillID;
				_wincombat.OnCommand(_c);
				return new WinAIParam(1);
			}
			return new WinAIParam(0);
		}
	}
}
