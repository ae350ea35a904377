using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// A fighter's default command in auto battle: the command type, its skill or item config id
    /// (0 = the base normal skill) and the chosen targets (null = chosen when used).
    /// </summary>
    public class WinAotoCommandRecord
    {
        public WinCommandType cmdType;
        public int configID;
        public List<long> targets;

        public WinAotoCommandRecord(WinCommandType _cmdType, int _configID)
        {
            cmdType = _cmdType;
            configID = _configID;
        }
    }
}
