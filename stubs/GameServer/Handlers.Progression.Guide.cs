// The game-server stand-in: the guide's progress (formats: src/Req_NetMsg.cs GuideReq, TeamAttribute guide, read by
// GuideManager.InitStartGuild).
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>Each role's guide progress: by big step (GuideData id / 100), the last step finished in it.</summary>
        private readonly Dictionary<long, SortedDictionary<int, int>> mGuides = new Dictionary<long, SortedDictionary<int, int>>();

        partial void RegisterGuide()
        {
            mTable["cGuide"] = Guide;

            // The progress goes out with the role's other attributes, before sUser.
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) =>
            {
                if (s.role != null && GuideOf(s.role).Count > 0)
                    Attr(s, "guide", string.Join(",", GuideOf(s.role).Values));
                loadUser(s, f);
            };
        }

        private SortedDictionary<int, int> GuideOf(Role _role)
        {
            SortedDictionary<int, int> guide;
            if (!mGuides.TryGetValue(_role.id, out guide))
                mGuides[_role.id] = guide = new SortedDictionary<int, int>();
            return guide;
        }

        /// <summary>cGuide configid → that GuideData step is the last one finished of its big step: sUserAttr guide, the
        /// last finished step of each big step ("102,201").</summary>
        private void Guide(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int id = int.Parse(_f[0]);
            NeedRow("GuideTable", id);
            SortedDictionary<int, int> guide = GuideOf(role);
            guide[id / 100] = id;
            Attr(_session, "guide", string.Join(",", guide.Values));
        }
    }
}
