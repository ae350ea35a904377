// The game-server stand-in: a battle goes on while its client is in the background.
using System;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        partial void RegisterCombat6()
        {
            Action<Session, string[]> pause = mTable["cClientPause"];
            mTable["cClientPause"] = (s, f) =>
            {
                pause(s, f);
                PlayOn(s);
            };
        }

        /// <summary>cClientPause 1 during the role's battle: the server waits no longer for a client in the background, as
        /// when its timers run out: the turn being commanded is played (an attack for each fighter without a command), after
        /// a played turn the next one opens and is played likewise; then the next command phase opens, or the result comes.
        /// The client finds these lines on its return.</summary>
        private void PlayOn(Session _session)
        {
            Battle b = _session.role.paused ? BattleOf(_session.role) : null;
            if (b == null || b.state == Battle.State.created)
                return;
            string[] id = { b.id.ToString() };
            if (b.state != Battle.State.wait)
                CombatOverTurn(_session, id);
            if (b.state == Battle.State.wait)
                PlayTurn(_session, b);
            if (b.state == Battle.State.played)
                CombatOverTurn(_session, id);
        }
    }
}
