/*
 * Result codes of character creation, numbered 0 to 3.
 */
namespace DraviLix
{
    /// <summary>
    /// 创建角色
    /// </summary>
    public enum CreateUserState
    {
        suc = 0,
        dup_name = 1,
        forbit_char = 2,
        name_lenght = 3
    }
}
