using System.Collections.Generic;

/// <summary>
/// Limits how many net players and pet stalls in view are shown at once. Each kind keeps its
/// in-view ids in the order they came into view; only the first MainGame.maxVisiblePlayer of
/// them are shown, and when one leaves view the next in line takes its place.
/// </summary>
public class DynamicShowCtrl
{
    private Dictionary<BehavType, List<long>> mDicBehav = new Dictionary<BehavType, List<long>>();

    private List<long> GetList(BehavType _type)
    {
        List<long> list;
        if (!mDicBehav.TryGetValue(_type, out list))
        {
            list = new List<long>();
            mDicBehav.Add(_type, list);
        }
        return list;
    }

    /// <summary>
    /// Registers an id in view; false when it was already registered.
    /// </summary>
    public bool AddBehav(BehavType _type, long _id)
    {
        List<long> list = GetList(_type);
        if (list.Contains(_id))
            return false;
        list.Add(_id);
        return true;
    }

    /// <summary>
    /// Drops an id that left view; false when it was not registered.
    /// </summary>
    public bool RemoveBehav(BehavType _type, long _id)
    {
        return GetList(_type).Remove(_id);
    }

    public bool IsShow(BehavType _type, long _id)
    {
        int index = GetList(_type).IndexOf(_id);
        return index >= 0 && index < MainGame.Instance.maxVisiblePlayer;
    }

    public void Clear()
    {
        mDicBehav.Clear();
    }
}
