/*
 * Keeps one TitleInfo per title id in a dictionary that Init fills from every TitleData config row
 * and FindTitleInfo grows for unknown ids. Server updates and deletions change an entry's owned
 * state and then raise actionTitleInfoUpdate with that entry. The list getters only read the
 * dictionary, so they return nothing until Init has run and nothing again after Clear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TitleManager : IGameData {
    public static TitleManager Instance;

    private Dictionary<int, TitleInfo> mDicTitleInfo = new Dictionary<int, TitleInfo>();

    public Action<TitleInfo> actionTitleInfoUpdate;     //称号信息更新
    public Action<TitleInfo> actionTitleInfoParamUpdate;//称号参数更新

    public void Init() {
        // Instance is set only here, so UpdateTitleInfo, which goes through Instance, needs Init
        // to have run first.
        Instance = this;

        List<TitleData> titleList = LoaderManager.Instance.GetAllConfigData<TitleData>();
        foreach (TitleData data in titleList) {
            FindTitleInfo(data.id);
        }
    }

    public void Clear()
    {
        mDicTitleInfo.Clear();
    }

    /// <summary>
    /// Returns the cached entry or creates, stores and returns a new one, so repeated calls with
    /// the same id return the same object.
    /// </summary>
    public TitleInfo FindTitleInfo(int _id)
    {
        TitleInfo _info;
        if (!mDicTitleInfo.TryGetValue(_id, out _info))
        {
            _info = TitleInfo.NewTitleInfo(_id);
            mDicTitleInfo.Add(_id, _info);
        }
        return _info;
    }

    public List<TitleInfo> GetShowTitleInfoList()
    {
        List<TitleInfo> _list = new List<TitleInfo>();
        foreach (TitleInfo _value in mDicTitleInfo.Values)
        {
            if (_value.hasGet || _value.canShow)
            {
                _list.Add(_value);
            }
        }
        // Owned titles sort first (key 0 before 1), then by ascending titleID; for example unowned
        // 3, owned 9, owned 5 becomes 5, 9, 3.
        _list.Sort((TitleInfo a, TitleInfo b) =>{
            int _a = a.hasGet ? 0 : 1;
            int _b = b.hasGet ? 0 : 1;
            if (_a != _b)
            {
                return _a.CompareTo(_b);
            }
            return a.titleID.CompareTo(b.titleID);
        });
        return _list;
    }

    public List<TitleInfo> GetOwnerTitleInfoList()
    {
        List<TitleInfo> _list = new List<TitleInfo>();
        foreach (TitleInfo _value in mDicTitleInfo.Values)
        {
            if (_value.hasGet)
            {
                _list.Add(_value);
            }
        }
        return _list;
    }

    //是否拥有称号
    public bool HasThisTitle(int _id) {
        TitleInfo _info;
        // Unlike FindTitleInfo, an unknown id returns false without adding an entry.
        if(mDicTitleInfo.TryGetValue(_id, out _info))
        {
            return _info.hasGet;
        }
        return false;
    }

    public TitleInfo UpdateTitleInfo(ServerTitleData _data)
    {
        var _info = Instance.FindTitleInfo(_data.configid);
        if (_info != null)
        {
            _info.UpdateGetTitleData(_data);
            if (actionTitleInfoUpdate != null)
            {
                actionTitleInfoUpdate(_info);
            }
        }
        return _info;
    }

    //删除称号
    public void DeleteTitle(int _titleid) 
    {
        // FindTitleInfo creates an entry for an unknown id, so deleting one leaves an unowned
        // entry behind.
        TitleInfo info = FindTitleInfo(_titleid);
        if (info != null)
        {
            info.hasGet = false;
            if (actionTitleInfoUpdate != null)
            {
                actionTitleInfoUpdate(info);
            }
        }
    }
}
