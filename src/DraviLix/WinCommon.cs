/*
 * Plain seed records keyed by a long id. The item, AI, skill and player variants add their own
 * config references, and the item and player seeds also carry an owner.
 */
namespace DraviLix
{
    public class WinSeed
    {
        public long id;
    }

    public class WinItemSeed : WinSeed
    {
        public long owner;
        public int configID;
    }

    public class WinAISeed : WinSeed
    {
        public int aiID;
    }

    public class WinSkillSeed : WinSeed
    {
        public int skillID;
        public int level;
    }

    public class WinPlayerSeed : WinSeed
    {
        public long owner;
        public int configID;
        public int pos;
        public int level;
    }
}
