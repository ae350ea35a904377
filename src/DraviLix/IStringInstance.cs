/*
 * Two interfaces: one for objects set up from a JSON string, one for records that report their
 * RecordPermissions.
 */
namespace DraviLix
{
    public interface IStringInstance
    {
        /// <summary>
        /// 返回是否解析初始化成功
        /// </summary>
        /// <param name="_str">必须是JSON字符串</param>
        /// <returns></returns>
        bool InitByString(string _str);
    }

    public interface IWinRecord
    {
        RecordPermissions getRecordPermissions();
    }
}
