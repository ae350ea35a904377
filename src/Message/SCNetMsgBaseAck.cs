namespace Message
{
    /// <summary>
    /// 
    /// SC消息回包基类
    /// 
    ///     服务器发来的一行为 "sTag f1 f2 ..."，以单个空格分隔
    ///     子类在构造方法中 SetTag("sTag")
    ///     * OnDeserialize(string[]) -- 收到tag之后的各字段，按位置解析
    ///     
    /// </summary>
    public class SCNetMsgBaseAck : CSNetMsgBase
    {
        public SCNetMsgBaseAck()
        {
        }

        /// <summary>
        /// 反序列化方法，_datas 为tag之后的各字段
        /// </summary>
        public virtual void OnDeserialize(string[] _datas)
        {
        }
    }
}
