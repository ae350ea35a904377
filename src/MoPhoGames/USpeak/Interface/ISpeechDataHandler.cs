namespace MoPhoGames.USpeak.Interface
{
    /// <summary>
    /// 音频数据流处理接口
    /// </summary>
    public interface ISpeechDataHandler
    {
        /// <summary>
        /// 处理数据流回调
        /// </summary>
        /// <param name="data">音频数据</param>
        void USpeakOnSerializeAudio(byte[] data);

        /// <summary>
        /// 初始化回调
        /// </summary>
        /// <param name="data">数据</param>
        void USpeakInitializeSettings(int data);
    }
}
