// The game-server stand-in: the start area's requests beyond login (the game language of the role).
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        partial void RegisterStart()
        {
            mTable["cChangeLanguage"] = ChangeLanguage;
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
