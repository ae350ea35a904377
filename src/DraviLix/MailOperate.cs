namespace DraviLix
{
    /// <summary>
    /// 邮件操作
    /// </summary>
    public enum MailOperate
    {
        /// <summary>
        /// 查看
        /// </summary>
        read = 0,

        /// <summary>
        /// 领取附件
        /// </summary>
        award = 1,

        /// <summary>
        /// 删除
        /// </summary>
        del = 2,
    }

    /// <summary>
    /// 邮件状态
    /// </summary>
    public enum MailStatus
    {
        /// <summary>
        /// NOREAD is 0, so a mail with no status set reads as unread; DELETED is 4.
        /// </summary>
        NOREAD = 0,
        READ = 1, 
        ATTACH = 2,
        TIMEOUT = 3,
        DELETED = 4,
    }

	/// <summary>
	/// 邮件类型
	/// </summary>
    public enum MailType
    {
        /// <summary>
        /// 全部
        /// </summary>
        all = 0,

        /// <summary>
        /// gm
        /// </summary>
        gm = 1,

        /// <summary>
        /// 帮派
        /// </summary>
        guild = 2,

        /// <summary>
        /// 战斗 
        /// </summary>
        combat = 3,

        /// <summary>
        /// 好友 
        /// </summary>
        friend = 4,

		/// <summary>
		/// 充值
		/// </summary>
		recharge = 5
    }
}
