using System.Collections;

/// <summary>
/// Orders the account's role servers from the sign-in answer ("jsonStrings": one JSON text per
/// server that holds a role) by server id, lowest first; entries that cannot be read go last.
/// </summary>
public class SortRoleServer : IComparer
{
    public int Compare(object _x, object _y)
    {
        int x = GetServerID(_x);
        int y = GetServerID(_y);
        return x.CompareTo(y);
    }

    private static int GetServerID(object _entry)
    {
        if (_entry == null)
        {
            return int.MaxValue;
        }
        Hashtable table = XUPorterJSON.MiniJSON.jsonDecode(_entry.ToString()) as Hashtable;
        int id;
        if (table != null && table.ContainsKey("serverID") && int.TryParse(table["serverID"].ToString(), out id))
        {
            return id;
        }
        return int.MaxValue;
    }
}
