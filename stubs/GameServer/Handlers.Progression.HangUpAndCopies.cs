// The game-server stand-in: hang-up (idle battles), copies and the other PvE/PvP activities (formats: src/Req_NetMsg.cs, src/MessageLevel.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>HangState.</summary>
        private const int HangNone = 0, HangSeek = 1, HangCombat = 2, HangResult = 3;
        /// <summary>The hang points a new role starts with (invented plain value).</summary>
        private const int StartHangPoint = 100;

        /// <summary>CopyType.</summary>
        private const int CopyEasy = 1, CopyHard = 2;
        /// <summary>The stars a won copy fight gives (invented plain value).</summary>
        private const int StarsPerFight = 3;

        /// <summary>A role's copy progress: the last copy fight cleared per CopyType (0: none) and the stars per copy.</summary>
        private class CopyProgress
        {
            public Dictionary<int, int> cleared = new Dictionary<int, int> { { CopyEasy, 0 }, { CopyHard, 0 } };
            public Dictionary<int, int> stars = new Dictionary<int, int>();
            /// <summary>The star awards taken per copy: bit n for the n-th (from 1) of its starId list.</summary>
            public Dictionary<int, long> awardGet = new Dictionary<int, long>();
            public Battle battle;
            public int fight, type;
        }

        private readonly Dictionary<Role, CopyProgress> mCopies = new Dictionary<Role, CopyProgress>();

        /// <summary>The chapter level each hanging role idles on.</summary>
        private readonly Dictionary<Role, int> mHanging = new Dictionary<Role, int>();
        /// <summary>When each role that left while hanging left (unix ms): it fights on while away (HangAway).</summary>
        private readonly Dictionary<Role, long> mHangLeft = new Dictionary<Role, long>();

        partial void RegisterHangUpAndCopies()
        {
            mTable["cHangBegin"] = HangBegin;
            mTable["cLevelChallengeStar"] = LevelChallengeStar;
            mTable["cLevelStarAward"] = LevelStarAward;
            mTable["cHangSetPet"] = HangSetPet;
            foreach (string tag in new string[] { "cWinCombatStart", "cCombatOverTurn", "cWinCombatCommand", "cCombatGiveUp" })
            {
                Action<Session, string[]> played = mTable[tag];
                mTable[tag] = (s, f) => { played(s, f); CopyBattleOver(s); };
            }
            Action<Session, string[]> heart = mTable["cHeart"];
            mTable["cHeart"] = (s, f) => { heart(s, f); HangRound(s); };
            mWorld.offline += r => { if (mHanging.ContainsKey(r)) mHangLeft[r] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); };
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) =>
            {
                Role role = NeedRole(s);
                if (!role.attrs.ContainsKey("hangpoint"))
                    role.attrs["hangpoint"] = StartHangPoint;
                // A role back does not idle on: hang-up stops with its return, and what it won while away is told. Its
                // copy progress is told again.
                int chapterid;
                long left = 0;
                bool away = mHanging.TryGetValue(role, out chapterid) && mHangLeft.TryGetValue(role, out left);
                mHanging.Remove(role);
                mHangLeft.Remove(role);
                role.attrs["is_hang_state"] = HangNone;
                loadUser(s, f);
                if (away)
                    HangAway(s, role, chapterid, left);
                if (mCopies.ContainsKey(role))
                    SendCopyProgress(s, role);
            };
        }

        // ---------------- hang-up ----------------

        /// <summary>cHangBegin start configid. start 1: the role idles on the chapter level (its needLevel reached, at least
        /// its needVp in hang points): is_hang_state SEEK and a first round is fought at once; one more with each heartbeat
        /// (HangRound). start 0: the role stops (any configid), is_hang_state NONE.</summary>
        private void HangBegin(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int start = int.Parse(_f[0]);
            int chapterid = int.Parse(_f[1]);
            if (start == 0)
            {
                StopHang(_session, role);
                return;
            }
            JsonElement? chapter = mWorld.config.Row("ChapterLevelTable", chapterid);
            if (!chapter.HasValue)
                throw new RequestException("no chapter level " + chapterid);
            if (role.level < Config.Int(chapter.Value, "needLevel"))
                throw new RequestException("level " + role.level + " below chapter level " + chapterid);
            int needVp = Config.Int(chapter.Value, "needVp");
            if (needVp <= 0)
                throw new RequestException("chapter level " + chapterid + " has no hang-up");
            if (role.attrs["hangpoint"] < needVp)
                throw new RequestException("hang points " + role.attrs["hangpoint"] + " below " + needVp);
            mHanging[role] = chapterid;
            HangRound(_session);
        }

        /// <summary>cHangSetPet partnerid state → sPet with its huangstate: state 1 puts a partner (not the master) to idle
        /// with hang-up, while the role has a free slot (the HangUpLevelPetData rows whose needLevel it has reached, plus
        /// hang_pet_buy_count bought ones); 0 takes it back.</summary>
        private void HangSetPet(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long id = long.Parse(_f[0]);
            int state = int.Parse(_f[1]);
            Partner p = role.partners.Find(x => x.id == id);
            if (p == null)
                throw new RequestException("no partner " + id);
            if (p.id == role.masterPartnerId)
                throw new RequestException("the master always idles");
            if (state != 0 && state != 1)
                throw new RequestException("state " + state);
            if (state == 1 && p.hangState == 0)
            {
                long slots;
                role.attrs.TryGetValue("hang_pet_buy_count", out slots);
                foreach (JsonElement row in mWorld.config.Rows("HangUpLevelPetTable"))
                {
                    if (role.level >= Config.Int(row, "needLevel"))
                        slots++;
                }
                if (role.partners.FindAll(x => x.hangState != 0).Count >= slots)
                    throw new RequestException("no free hang-up slot");
            }
            p.hangState = state;
            _session.Send("sPet " + p.ToServerPet());
        }

        private void StopHang(Session _session, Role _role)
        {
            mHanging.Remove(_role);
            _role.attrs["is_hang_state"] = HangNone;
            Attr(_session, "is_hang_state", HangNone);
        }

        /// <summary>One idle battle of a hanging role: it seeks (sHangState SEEK), fights the chapter level's mob (COMBAT)
        /// and wins it (HangWin; RESULT "gold,exp,items"). Without the points for one more round, hang-up stops.</summary>
        private void HangRound(Session _session)
        {
            Role role = _session.role;
            int chapterid;
            if (role == null || !mHanging.TryGetValue(role, out chapterid))
                return;
            JsonElement chapter = mWorld.config.Row("ChapterLevelTable", chapterid).Value;
            if (role.attrs["hangpoint"] < Config.Int(chapter, "needVp"))
            {
                StopHang(_session, role);
                return;
            }
            role.attrs["is_hang_state"] = HangSeek;
            Attr(_session, "is_hang_state", HangSeek);
            _session.Send("sHangState " + HangSeek + " " + chapterid + " 0");
            _session.Send("sHangState " + HangCombat + " " + chapterid + " 0");
            _session.Send("sHangState " + HangResult + " " + chapterid + " " + HangWin(_session, role, chapter));
        }

        /// <summary>A round won: the level's needVp paid in hang points, its showGold and showExp won (HangExpBoost times
        /// while hangexptime runs) and its items put in the hang-up place → "gold,exp,items".</summary>
        private string HangWin(Session _session, Role _role, JsonElement _chapter)
        {
            int gold = Config.Int(_chapter, "showGold");
            int exp = Config.Int(_chapter, "showExp") * (AttrOf(_role, "hangexptime") > Now() ? HangExpBoost : 1);
            _role.attrs["hangpoint"] -= Config.Int(_chapter, "needVp");
            _role.attrs["gold"] += gold;
            Attr(_session, "hangpoint", _role.attrs["hangpoint"]);
            Attr(_session, "gold", _role.attrs["gold"]);
            AddRoleExp(_session, _role, exp);
            AddLiveness(_session, _role, ActivityHangUp);
            return gold + "," + exp + "," + HangItems(_session, _role, _chapter);
        }

        /// <summary>A role that left while hanging fought on while away: a round for each round time begun (GameParamData
        /// hangseektime + hangcombattime seconds, as HangUpWindow counts a round) while its hang points pay one (HangWin).
        /// Back, it gets sHangResult chapterid "gold,exp,items" seconds, which the town shows with its "to the bag".</summary>
        private void HangAway(Session _session, Role _role, int _chapterid, long _left)
        {
            JsonElement chapter = mWorld.config.Row("ChapterLevelTable", _chapterid).Value;
            JsonElement param = NeedRow("GameParamTable", 1);
            long round = 1000L * (Config.Int(param, "hangseektime") + Config.Int(param, "hangcombattime"));
            long away = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - _left;
            int gold = 0, exp = 0, rounds = 0;
            Dictionary<int, int> items = new Dictionary<int, int>();
            for (; rounds * round < away && _role.attrs["hangpoint"] >= Config.Int(chapter, "needVp"); rounds++)
            {
                string[] won = HangWin(_session, _role, chapter).Split(',');
                gold += int.Parse(won[0]);
                exp += int.Parse(won[1]);
                if (won[2] != "0")
                    foreach (string each in won[2].Split('|'))
                    {
                        string[] pair = each.Split('*');
                        int count;
                        items.TryGetValue(int.Parse(pair[0]), out count);
                        items[int.Parse(pair[0])] = count + int.Parse(pair[1]);
                    }
            }
            if (rounds == 0)
                return;
            List<string> list = new List<string>();
            foreach (KeyValuePair<int, int> i in items)
                list.Add(i.Key + "*" + i.Value);
            _session.Send("sHangResult " + _chapterid + " " + gold + "," + exp + "," + (list.Count == 0 ? "0" : string.Join("|", list))
                + " " + away / 1000);
        }
    
        // ---------------- copies ----------------

        private CopyProgress Copies(Role _role)
        {
            CopyProgress p;
            if (!mCopies.TryGetValue(_role, out p))
                mCopies[_role] = p = new CopyProgress();
            return p;
        }

        /// <summary>The CopyType of a copy fight: the difficulty of its chapter's copy (fight id / 1000), 0 when unknown.</summary>
        private int CopyTypeOf(int _fightid)
        {
            JsonElement? copy = mWorld.config.Row("CopyTable", _fightid / 1000);
            return copy.HasValue ? Config.Int(copy.Value, "difficulty") : 0;
        }

        /// <summary>The copy fight a role fights next on a CopyType: the nextFight of the last one cleared, else the first
        /// fight (lowest id) of that type; 0 when all are cleared.</summary>
        private int NextCopyFight(Role _role, int _type)
        {
            int cleared = Copies(_role).cleared[_type];
            if (cleared != 0)
                return Config.Int(mWorld.config.Row("CopyChapterFightTable", cleared).Value, "nextFight");
            int first = 0;
            foreach (JsonElement row in mWorld.config.Rows("CopyChapterFightTable"))
            {
                int id = Config.Int(row, "id");
                if (CopyTypeOf(id) == _type && (first == 0 || id < first))
                    first = id;
            }
            return first;
        }

        /// <summary>cLevelChallengeStar type → sCombatStart: the role fights its next copy fight of that CopyType, the chapter
        /// level of its copy's hang-up chapter (the copy's CopyChapterData with a chapterLevelId), as a chapter level challenge
        /// (its needLevel and needVp). The copy's openLevel and its needStar of the type's stars must be reached.</summary>
        private void LevelChallengeStar(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            int type = int.Parse(_f[0]);
            if (type != CopyEasy && type != CopyHard)
                throw new RequestException("copy type " + type);
            int fight = NextCopyFight(role, type);
            if (fight == 0)
                throw new RequestException("all copy fights of type " + type + " cleared");
            JsonElement copy = mWorld.config.Row("CopyTable", fight / 1000).Value;
            if (role.level < Config.Int(copy, "openLevel") || AllStars(role, type) < Config.Int(copy, "needStar"))
                throw new RequestException("copy " + (fight / 1000) + " not open");
            int chapterid = 0;
            foreach (JsonElement row in mWorld.config.Rows("CopyChapterTable"))
            {
                if (chapterid == 0 && Config.Int(row, "copyId") == fight / 1000)
                    chapterid = Config.Int(row, "chapterLevelId");
            }
            LevelChallenge(_session, new string[] { chapterid.ToString(), "0", "0" });
            CopyProgress p = Copies(role);
            p.battle = BattleOf(role);
            p.fight = fight;
            p.type = type;
        }

        private int AllStars(Role _role, int _type)
        {
            int all = 0;
            foreach (KeyValuePair<int, int> s in Copies(_role).stars)
            {
                JsonElement? copy = mWorld.config.Row("CopyTable", s.Key);
                if (copy.HasValue && Config.Int(copy.Value, "difficulty") == _type)
                    all += s.Value;
            }
            return all;
        }

        /// <summary>After each battle step: when the role's copy battle is over, a win clears its fight (StarsPerFight more
        /// stars for its copy) and sLevel(easyFightId:easyChapterStar:hardFightId:hardChapterStar:allStar:allStar_hard:info)
        /// tells the progress; a loss or a left battle changes nothing.</summary>
        private void CopyBattleOver(Session _session)
        {
            CopyProgress p;
            if (_session.role == null || !mCopies.TryGetValue(_session.role, out p) || p.battle == null
                || mBattles.ContainsKey(p.battle.id))
                return;
            Battle b = p.battle;
            p.battle = null;
            if (b.state != Battle.State.over || b.winners == null || !b.winners.Contains(b.role.id))
                return;
            p.cleared[p.type] = p.fight;
            int copyid = p.fight / 1000;
            int stars;
            p.stars.TryGetValue(copyid, out stars);
            p.stars[copyid] = stars + StarsPerFight;
            SendCopyProgress(_session, b.role);
        }

        private void SendCopyProgress(Session _session, Role _role)
        {
            CopyProgress p = Copies(_role);
            int easy = p.cleared[CopyEasy], hard = p.cleared[CopyHard];
            int easyStars, hardStars;
            List<string> info = new List<string>();
            foreach (KeyValuePair<int, long> a in p.awardGet)
                info.Add(a.Key + "," + a.Value);
            p.stars.TryGetValue(easy / 1000, out easyStars);
            p.stars.TryGetValue(hard / 1000, out hardStars);
            _session.Send("sLevel " + easy + " " + easyStars + " " + hard + " " + hardStars + " " + AllStars(_role, CopyEasy) + " "
                + AllStars(_role, CopyHard) + " " + (info.Count == 0 ? "0" : string.Join(";", info)));
        }
    
        /// <summary>cLevelStarAward copyid num → the copy's star award num (from 1) of its CopyData starId list
        /// (CopyChapterStarData; taken: bit num of the copy's mask, as CopyInfo.HasGetAward reads it), once the copy has
        /// its needStar stars and the award was not taken yet: its AwardData is given, then sLevel with the taken awards.</summary>
        private void LevelStarAward(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int copyid = int.Parse(_f[0]);
            int num = int.Parse(_f[1]);
            JsonElement? copy = mWorld.config.Row("CopyTable", copyid);
            if (!copy.HasValue)
                throw new RequestException("no copy " + copyid);
            string[] starIds = Config.Str(copy.Value, "starId").Split(',');
            if (num < 1 || num > starIds.Length)
                throw new RequestException("copy " + copyid + " has no star award " + num);
            JsonElement? star = mWorld.config.Row("CopyChapterStarTable", int.Parse(starIds[num - 1]));
            if (!star.HasValue)
                throw new RequestException("no star award " + starIds[num - 1]);
            CopyProgress p = Copies(role);
            int stars;
            long taken;
            p.stars.TryGetValue(copyid, out stars);
            p.awardGet.TryGetValue(copyid, out taken);
            if (stars < Config.Int(star.Value, "needStar"))
                throw new RequestException("copy " + copyid + " has " + stars + " stars");
            if ((taken & (1L << num)) != 0)
                throw new RequestException("star award " + num + " of copy " + copyid + " already taken");
            p.awardGet[copyid] = taken | (1L << num);
            GiveAward(_session, role, Config.Int(star.Value, "awardID"), 1);
            SendCopyProgress(_session, role);
        }
    }
}
