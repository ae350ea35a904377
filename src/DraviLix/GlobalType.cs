namespace DraviLix
{
	public enum GlobalType
	{
		/// <summary>
		/// Implicit values Partner 0, Enemy 1, All 2.
		/// </summary>
		Partner,  // 自己的宠物
		Enemy,    // 敌人
		All		// all
	}
}
