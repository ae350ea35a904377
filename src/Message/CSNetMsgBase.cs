namespace Message
{
    /// <summary>
    /// 消息基类
    /// </summary>
    public abstract class CSNetMsgBase
    {
        /// <summary>
        /// Optional label set by subclasses through SetTag; null unless set.
        /// </summary>
        private string tag;

        protected void SetTag(string _tag)
        {
            this.tag = _tag;
        }

        public string GetTag()
        {
            return this.tag;
        }
    }

    /// <summary>
    /// 
    /// CS消息请求基类
    /// 
    /// 其构造格式大致为 
    ///     通过C/S传送用到的数据类
    ///     
    ///     * class variable 
    ///     * ...
    ///     
    ///     
    ///     构造方法传入所需构造参数
    ///     抽象方法由子类实现
    ///     * Serialize() -- 必须实现
    ///     * ...
    ///     
    /// </summary>
    public abstract class CSNetMsgBaseReq : CSNetMsgBase
    {
        /// <summary>
        /// 序列化方法
        /// </summary>
        public abstract string Serialize();
    }    
}
