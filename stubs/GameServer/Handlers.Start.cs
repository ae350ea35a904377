// The game-server stand-in: the start area's requests beyond login (the game language of the role, its first game).
using System;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>GameSettingType.firstgame, a bit of the gamesetting attribute.</summary>
        private const int FirstGame = 5;

        partial void RegisterStart()
        {
            mTable["cChangeLanguage"] = ChangeLanguage;
            Action<Session, string[]> load = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) => { load(s, f); FirstGameSeen(s); };
        }

        /// <summary>A role loaded once has had its first game: from its next load on, its gamesetting attribute carries
        /// firstgame, so the town shows the first-game story once per role, not after each new login.</summary>
        private void FirstGameSeen(Session _session)
        {
            Role role = NeedRole(_session);
            long setting;
            role.attrs.TryGetValue("gamesetting", out setting);
            role.attrs["gamesetting"] = setting | (1L << FirstGame);
        }

        /// <summary>cChangeLanguage language (LanguageType) → the role's language attribute (sUserAttr language), sent
        /// again with the role on the next login. Only a language LanguageDefineTable opens (openType 1) is taken.</summary>
        private void ChangeLanguage(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int language = int.Parse(_f[0]);
            JsonElement? row = mWorld.config.Row("LanguageDefineTable", language);
            if (!row.HasValue || Config.Int(row.Value, "openType") != 1)
                throw new RequestException("language " + language + " is not open");
            role.attrs["language"] = language;
            Attr(_session, "language", language);
        }
    }
}
