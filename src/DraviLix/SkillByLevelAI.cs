/*
 * Walks the skills from GetSkillByLevel in order, rolling separately for each. The first skill
 * whose roll passes, whose costmp fits current mp and whose TryAiTargets succeeds is cast, and its
 * id is returned with 1.
 */
namespace DraviLix
{
	/**
	 * 判断技能列表的技能优先级 放技能
	 * param 概率
	 */
	public class SkillByLevelAI : WinAI {
		int mParam;
		public SkillByLevelAI(){
		}

		public override WinAIType winAIType
		{
			get{ return WinAIType.SkillByLevelAI; }
		}

		override public void OnInit(){
			if(!string.IsNullOrEmpty(param)){
				mParam = int.Parse(param);
			}
		}
		
		override public WinAIParam OnTurnAI(WinCombat _wincombat,WinPlayer _wp, WinAIParam _aiParam){
			System.Collections.Generic.List<WinSkill> _listskill = _wp.GetSkillByLevel();
			for(int i =0 ;i < _listskill.Count;++i){
				// Each skill gets its own roll, so a later skill can still be chosen after earlier
				// rolls fail; an empty list returns 0.
				if(_wincombat.random.Next(WinFormula.AttributeRate) < mParam){
					WinSkill _sk = _listskill[i];
					if(_sk != null && _sk.costmp <= _wp.mp && _sk.TryAiTargets(_wincombat,_wp)){
						WinSkillCommand _c =new WinSkillCommand();
						_c.playerid = _wp.id;
						_c.skillid = _sk.skillID;
						_wincombat.OnCommand(_c);
						return new WinAIParam(1,_sk.skillID);
					}
				}
			}
			return new WinAIParam(0);
		}
	}
}
