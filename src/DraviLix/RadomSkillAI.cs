/*
 * With probability mParam out of WinFormula.AttributeRate, a unit that is not IsChenmo picks a
 * skill through GetRadomSkill. It casts the skill if mp covers costmp and returns 1 with the skill
 * id; otherwise it returns 0.
 */
namespace DraviLix
{
	/**
	 * 随机发技能
	 * param 随机放技能概率
	 */
	public class RadomSkillAI : WinAI {
		int mParam;
		public RadomSkillAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.RadomSkillAI; }
		}

		override public void OnInit(){
			if(!string.IsNullOrEmpty(param)){
				mParam = int.Parse(param);
			}
		}
		
		override public WinAIParam OnTurnAI(WinCombat _wincombat,WinPlayer _wp, WinAIParam _aiParam){
			//判断是否被禁言
			if(!_wp.IsChenmo() && _wincombat.random.Next(WinFormula.AttributeRate) < mParam){
				WinSkill _sk = _wp.GetRadomSkill(true);
				if(_sk != null && _sk.costmp <= _wp.mp ){
					WinSkillCommand _c =new WinSkillCommand();
					_c.playerid = _wp.id;
					_c.skillid = _sk.skillID;
					_wincombat.OnCommand(_c);
					return new WinAIParam(1,_sk.skillID);
				}
			}
			return new WinAIParam(0);
		}
	}
}
