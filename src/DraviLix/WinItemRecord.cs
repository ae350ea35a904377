namespace DraviLix
{
    /// <summary>
    /// An item used up in battle: its id and how many.
    /// </summary>
    public class WinItemRecord
    {
        public long id;
        public int num;
    }
}
