using System;

namespace DraviLix
{
    /// <summary>
    /// 战马属性
    /// </summary>
    [Serializable]
    public enum HorseAttribute
    {
		/// <summary>
		/// Keys 0 to 4 set explicitly; keep them when reordering.
		/// </summary>
		level = 0, //战马等级
		exp = 1, //经验
		career = 2, //职业
		skill = 3,  //战马技能
		tmpskill = 4//战马替换技能
	}
}
