using System;
using System.Collections.Generic;
using System.Text;

namespace DraviLix
{
    /// <summary>
    /// 战斗同步：a snapshot of a running battle sent after the client fell behind. players holds
    /// the fighters still in it, newplayers those the client does not know yet, buffs the
    /// battle-wide buffs and simpleplayer the own team's item and partner state.
    /// </summary>
    public class WinPbSyncCombat : IStringInstance
    {
        public long combatid;
        public int combatturn;
        public List<WinPbBuff> buffs = new List<WinPbBuff>();
        public List<WinPbSyncPlayer> players = new List<WinPbSyncPlayer>();
        public List<WinPbPlayer> newplayers = new List<WinPbPlayer>();
        public WinPbSimplePlayer simpleplayer;

        public WinPbSyncCombat() { }

        /// <summary>
        /// The snapshot of one fighter, or null when it is not in the snapshot.
        /// </summary>
        public WinPbSyncPlayer GetWinPbSyncPlayer(long _playerid)
        {
            return players.Find((a) =>
            {
                return a.playerid == _playerid;
            });
        }

        #region IStringInstance 成员

        /// <summary>
        /// Six "#" fields: combat id, turn, buffs joined by ";", players and new players each
        /// joined by "*", and the simple player; an empty list or no simple player is "0".
        /// </summary>
        public bool InitByString(string _info)
        {
            string[] strs = _info.Split('#');
            if (strs.Length < 6)
            {
                return false;
            }
            combatid = long.Parse(strs[0]);
            combatturn = int.Parse(strs[1]);
            buffs = WinUtils.GetListBySplitString<WinPbBuff>(strs[2], ';');
            players = WinUtils.GetListBySplitString<WinPbSyncPlayer>(strs[3], '*');
            newplayers = WinUtils.GetListBySplitString<WinPbPlayer>(strs[4], '*');
            simpleplayer = strs[5] == WinUtils.winNoneString ? null : new WinPbSimplePlayer(strs[5]);
            return true;
        }

        public override string ToString()
        {
            StringBuilder temps = new StringBuilder(512);
            temps.Append(combatid + "#" + combatturn + "#");
            WinUtils.AppendStringByList<WinPbBuff>(temps, buffs, ';');
            temps.Append("#");
            WinUtils.AppendStringByList<WinPbSyncPlayer>(temps, players, '*');
            temps.Append("#");
            WinUtils.AppendStringByList<WinPbPlayer>(temps, newplayers, '*');
            temps.Append("#");
            temps.Append(simpleplayer == null ? WinUtils.winNoneString : simpleplayer.ToString());
            return temps.ToString();
        }
        #endregion
    }
}
