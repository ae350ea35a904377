namespace DraviLix
{
	/// <summary>
	/// 打开附近的玩家或门派的类型
	/// </summary>
	public enum NearPlayerListType
	{
		/// <summary>
		/// 附近玩家
		/// </summary>
		nearplayer,
		/// <summary>
		/// 附近的组队
		/// </summary>
		nearteam
	}
}
