/*
 * Contract for a voice talk controller: an optional inspector drawing hook, and ShouldSend, which
 * decides whether voice data goes out.
 */
namespace MoPhoGames.USpeak.Interface
{
    public interface IUSpeakTalkController
    {
        /// <summary>
        /// 编辑器渲染接口，可选，内部调用了USpeakTalkController的
        /// </summary>
        void OnInspectorGUI();

        /// <summary>
        /// 计算是否要发出语音数据，可选，由USpeakComponent调用
        /// </summary>
        /// <returns>是否将声音发送出去，true=发送，false=不发送</returns>
        bool ShouldSend();
    }
}
