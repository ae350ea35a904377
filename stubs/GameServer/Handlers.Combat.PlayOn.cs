// The game-server stand-in: a battle goes on while its client is in the background.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>The battles played on while their client was away, until it asks for what comes after the turn they reached.</summary>
        private readonly HashSet<long> mPlayedOn = new HashSet<long>();

        partial void RegisterPlayOn()
        {
            Action<Session, string[]> pause = mTable["cClientPause"];
            mTable["cClientPause"] = (s, f) =>
            {
                pause(s, f);
                PlayOn(s);
            };
            Action<Session, string[]> overTurn = mTable["cCombatOverTurn"];
            mTable["cCombatOverTurn"] = (s, f) =>
            {
                long id = long.Parse(f[0]);
                Battle b;
                // The end of the command phase of a turn the server played without the client: nothing.
                if (mPlayedOn.Contains(id) && mBattles.TryGetValue(id, out b) && b.state == Battle.State.wait && int.Parse(f[1]) < b.turn)
                    return;
                mPlayedOn.Remove(id);
                overTurn(s, f);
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
            mPlayedOn.Add(b.id);
        }
    }
}
