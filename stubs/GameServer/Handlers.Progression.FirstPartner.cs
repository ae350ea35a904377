// The game-server stand-in: a new role's first partner (formats: src/Message*.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        partial void RegisterFirstPartner()
        {
            // A new role comes with its first partner: the first PartnerData row of the chosen hero's race that is no
            // hero itself (no PartnerCreateData offers it); it goes out with the role's other partners at the load.
            Action<Session, string[]> create = mTable["cCreateUser"];
            mTable["cCreateUser"] = (s, f) =>
            {
                bool had = s.account != null && s.account.role != null;
                create(s, f);
                if (had || s.account == null || s.account.role == null)
                    return;
                JsonElement? hero = mWorld.config.Row("PartnerTable", s.account.role.partnerid);
                List<int> heroes = mWorld.config.Rows("PartnerCreateTable").ConvertAll(r => Config.Int(r, "partnerid"));
                foreach (JsonElement row in mWorld.config.Rows("PartnerTable"))
                {
                    if (hero.HasValue && Config.Int(row, "race") == Config.Int(hero.Value, "race") && !heroes.Contains(Config.Int(row, "id")))
                    {
                        NewPet(s.account.role, Config.Int(row, "id"));
                        break;
                    }
                }
            };
        }
    }
}
