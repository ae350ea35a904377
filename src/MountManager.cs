using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Holds one MountInfo per configured mount (owned or not, in config order) and the player's
/// state of each, as the server sends it. The ridden mount is the one whose config id is the team
/// attribute horseuse (MyTeamInfo.mountID). Instance is set only in Init.
/// </summary>
public class MountManager : IGameData
{
    public static MountManager Instance;

    /// <summary>
    /// Number of slots the mount list shows; the page pads the list with empty slots up to it.
    /// </summary>
    public static int maxMountCount = 8;

    /// <summary>
    /// Raised when a mount is got or its whole state is replaced.
    /// </summary>
    public Action<MountInfo> actionMountUpdate;
    /// <summary>
    /// Raised when one attribute (level, exp, career, skills) of an owned mount changes.
    /// </summary>
    public Action<MountInfo, HorseAttribute> actionMountAttributeUpdate;
    /// <summary>
    /// Raised when a mount's career rank went up.
    /// </summary>
    public Action actionCareerSuccess;

    private List<MountInfo> mListMount = new List<MountInfo>();
    private Dictionary<int, MountInfo> mDicMountByConfig = new Dictionary<int, MountInfo>();

    public void Init()
    {
        Instance = this;

        List<MountData> list = LoaderManager.Instance.GetAllConfigData<MountData>();
        if (list == null)
        {
            return;
        }
        foreach (MountData data in list)
        {
            if (mDicMountByConfig.ContainsKey(data.id))
            {
                continue;
            }
            MountInfo info = MountInfo.NewMountInfo(data.id);
            if (info == null)
            {
                continue;
            }
            mListMount.Add(info);
            mDicMountByConfig.Add(data.id, info);
        }
        if (mListMount.Count > maxMountCount)
        {
            maxMountCount = mListMount.Count;
        }
    }

    public void Clear()
    {
        mListMount.Clear();
        mDicMountByConfig.Clear();
    }

    /// <summary>
    /// A new list of every mount, in config order; callers may add to it (the mount page pads it
    /// with nulls) without touching the manager's list.
    /// </summary>
    public List<MountInfo> GetMountList()
    {
        SyncRide();
        return new List<MountInfo>(mListMount);
    }

    /// <summary>
    /// Null for an unknown config id.
    /// </summary>
    public MountInfo FindMountInfoByConfigID(int _configID)
    {
        MountInfo info;
        mDicMountByConfig.TryGetValue(_configID, out info);
        return info;
    }

    public MountInfo FindMountInfoByID(long _id)
    {
        for (int i = 0; i < mListMount.Count; i++)
        {
            if (mListMount[i].hasGet && mListMount[i].id == _id)
            {
                return mListMount[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The mount being ridden, or null when the player rides none.
    /// </summary>
    public MountInfo GetNowMount()
    {
        SyncRide();
        int configID = MyTeamInfo.Instance.mountID;
        if (configID <= 0)
        {
            return null;
        }
        MountInfo info = FindMountInfoByConfigID(configID);
        if (info == null || !info.hasGet)
        {
            return null;
        }
        return info;
    }

    /// <summary>
    /// A mount not yet owned can be unlocked once the master's level reaches its needLevel and the
    /// bag holds every unlock material in the needed count.
    /// </summary>
    public bool CanUnLockMount(MountInfo _mount)
    {
        if (_mount == null || _mount.hasGet)
        {
            return false;
        }
        if (MyTeamInfo.Instance.masterPartner.level < _mount.needLevel)
        {
            return false;
        }
        foreach (BagObjectInfo item in _mount.GetMountItemList())
        {
            if (BagManager.Instance.GetItemCountByConfigID(item.configID) < item.count)
            {
                return false;
            }
        }
        return true;
    }

    #region server data

    /// <summary>
    /// A mount the player owns, whole (on login and when one is got). _skills is a comma list of
    /// MountSkillData ids ("0" or empty for none).
    /// </summary>
    public void UpdateMount(long _id, int _configID, int _level, long _exp, int _careerId, string _skills)
    {
        MountInfo info = FindMountInfoByConfigID(_configID);
        if (info == null)
        {
            Debug.LogError("MountManager can not find mount config id = " + _configID);
            return;
        }
        info.id = _id;
        info.hasGet = true;
        info.level = _level;
        info.exp = _exp;
        info.careerId = _careerId;
        SetSkills(info, _skills);
        info.isRide = info.configID == MyTeamInfo.Instance.mountID;
        if (actionMountUpdate != null)
        {
            actionMountUpdate(info);
        }
    }

    /// <summary>
    /// One attribute of an owned mount; a career change is a career-up and also raises
    /// actionCareerSuccess.
    /// </summary>
    public void UpdateMountAttribute(long _id, HorseAttribute _attr, string _value)
    {
        MountInfo info = FindMountInfoByID(_id);
        if (info == null)
        {
            return;
        }
        switch (_attr)
        {
            case HorseAttribute.level:
                info.level = int.Parse(_value);
                break;
            case HorseAttribute.exp:
                info.exp = long.Parse(_value);
                break;
            case HorseAttribute.career:
                info.careerId = int.Parse(_value);
                break;
            case HorseAttribute.skill:
                SetSkills(info, _value);
                break;
            default:
                break;
        }
        if (actionMountAttributeUpdate != null)
        {
            actionMountAttributeUpdate(info, _attr);
        }
        if (_attr == HorseAttribute.career && actionCareerSuccess != null)
        {
            actionCareerSuccess();
        }
    }

    #endregion

    private void SetSkills(MountInfo _info, string _skills)
    {
        _info.skillIdList.Clear();
        if (string.IsNullOrEmpty(_skills) || _skills == "0")
        {
            return;
        }
        foreach (int id in Utils.GetIntListByComma(_skills))
        {
            if (id > 0)
            {
                _info.skillIdList.Add(id);
            }
        }
    }

    /// <summary>
    /// The ridden mount follows the team attribute horseuse, which can change without a mount
    /// message.
    /// </summary>
    private void SyncRide()
    {
        int configID = MyTeamInfo.Instance != null ? MyTeamInfo.Instance.mountID : 0;
        for (int i = 0; i < mListMount.Count; i++)
        {
            mListMount[i].isRide = mListMount[i].hasGet && configID > 0 && mListMount[i].configID == configID;
        }
    }
}
