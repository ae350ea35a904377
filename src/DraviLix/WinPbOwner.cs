/*
 * Reads and writes one battle team as a single "#"-separated string through the IStringInstance
 * pair. InitByString fills every field from the twelve fields and builds a WinPbPlayer from each
 * player text. ToString writes the fields back in the same order, so a team written by ToString
 * parses back into the same fields. Player texts are split on "#" along with everything else, so
 * they must not contain "#" or the fields stop lining up.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DraviLix
{
    /// <summary>
    /// 战斗队伍：one team in a battle, its looks and its fighters (the team's player, its combat
    /// partner and its assist partners).
    /// </summary>
    public class WinPbOwner : IStringInstance
    {
        public long id;
        public WinCombatCamp camp;
        public int weaponid;
        public int clotheid;
        public int headwearid;
        public int shieldidid;
        public int weaponStrengthenLevel;
        public int countryid;
        public int wuxing;
        public WinPbPlayer ownerPlayer;
        public WinPbPlayer combatPartner;
        public List<WinPbPlayer> assistPartners;

        public WinPbOwner() { }

        #region IStringInstance 成员

        /// <summary>
        /// Twelve "#" fields: id, camp, weapon, clothe, headwear, shield, weapon strengthen level,
        /// country, wuxing, owner player, combat partner ("0" for none) and the assist partners
        /// joined by "*" ("0" for none).
        /// </summary>
        public bool InitByString(string _info)
        {
            string[] strs = _info.Split('#');
            // Fewer than twelve fields returns false before any field changes, and any extra
            // fields are ignored. A field that does not parse throws from Parse after the earlier
            // fields have already been overwritten.
            if (strs.Length < 12)
            {
                return false;
            }
            id = long.Parse(strs[0]);
            camp = (WinCombatCamp)int.Parse(strs[1]);
            weaponid = int.Parse(strs[2]);
            clotheid = int.Parse(strs[3]);
            headwearid = int.Parse(strs[4]);
            shieldidid = int.Parse(strs[5]);
            weaponStrengthenLevel = int.Parse(strs[6]);
            countryid = int.Parse(strs[7]);
            wuxing = int.Parse(strs[8]);
            ownerPlayer = new WinPbPlayer(strs[9]);
            combatPartner = strs[10] == WinUtils.winNoneString ? null : new WinPbPlayer(strs[10]);
            // Reset first, so a list from an earlier parse does not survive when this string has
            // none.
            assistPartners = null;
            if (strs[11] != WinUtils.winNoneString)
            {
                assistPartners = new List<WinPbPlayer>();
                // Empty pieces are dropped, so "a**b" gives two assist partners, not three.
                foreach (string s in strs[11].Split(WinUtils.defineStarSplitChar, StringSplitOptions.RemoveEmptyEntries))
                {
                    assistPartners.Add(new WinPbPlayer(s));
                }
            }
            return true;
        }

        public override string ToString()
        {
            StringBuilder temps = new StringBuilder(256);
            temps.Append(id + "#" + (int)camp + "#" + weaponid + "#" + clotheid + "#" + headwearid + "#" + shieldidid
                + "#" + weaponStrengthenLevel + "#" + countryid + "#" + wuxing + "#");
            temps.Append(ownerPlayer);
            temps.Append("#");
            // A null combat partner writes the none marker, which InitByString turns back into
            // null.
            temps.Append(combatPartner == null ? WinUtils.winNoneString : combatPartner.ToString());
            temps.Append("#");
            WinUtils.AppendStringByList<WinPbPlayer>(temps, assistPartners, '*');
            return temps.ToString();
        }
        #endregion
    }
}
