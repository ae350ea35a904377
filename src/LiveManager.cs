/*
 * Keeps one LiveSkillInfo per LiveSkillData config row, keyed by config id and created at level 1
 * in Init. Server messages then mark skills learned or unlearned and update level, proficiency and
 * state in place. All queries filter that one dictionary by skill type or type config, so every
 * caller sees the same objects. Other helpers build gathering material lists from CollectionData
 * keys, follow career chains, check bag materials and open the make window. Init must run first
 * because it sets Instance, which several methods use in place of this.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;


public class LiveManager : IGameData {

    public static LiveManager Instance = null;

    public System.Action<LiveSkillInfo, NpcInfo> actionLiveSkillNpc;
    public System.Action< LiveSkillInfo, LiveSkillAttribute> actionLiveSkillAttributeUpdate;
    public System.Action actionLearnSkillListChange;
    public System.Action actionCaijiSuccess;

    /// <summary>
    /// Filled once in Init and never shrunk; learning and unlearning only flip hasLearn.
    /// </summary>
    private Dictionary<int, LiveSkillInfo> mDicLiveSkillInfo = new Dictionary<int, LiveSkillInfo>();


    /// <summary>
    /// Replaced as a whole by GetMakeNeedJewelListId, which stores the caller's list reference.
    /// </summary>
    public List<int> mMakeNeedJewelListId = new List<int>();
    
    /// <summary>
    /// Dictionary.Add throws if two config rows share an id.
    /// </summary>
    public void Init()
    {
        Instance = this;
        //初始化所有的静态数据
        var alllivedata = LoaderManager.Instance.GetAllConfigData<LiveSkillData>();
        foreach (var i in alllivedata)
        {
            mDicLiveSkillInfo.Add(i.id, LiveSkillInfo.NewLiveSkillInfo(i, 1));
        }
    }

    public void Clear()
    {

    }

    /// <summary>
    /// A value below 6 filters by skillTypeConfig, and 6 or above returns every skill. For example,
    /// 3 returns only skills whose skillTypeConfig is 3, while 7 returns all of them.
    /// </summary>
    public List<LiveSkillInfo> GetMakeSkillListByLiveSkillTypeConfig(int _skilltypeconfig)
    {
        var list = new List<LiveSkillInfo>();
        foreach (var i in mDicLiveSkillInfo.Values)
        {
            if (_skilltypeconfig < 6)
            {
                if (_skilltypeconfig == i.skillTypeConfig)
                {
                    list.Add(i);
                }
            }
            else
            {
                list.Add(i);
            }              
        }
        return list;
    }

    /// <summary>
    /// caiji acts as a group and returns every skill whose skillType does not exceed find in enum
    /// order. Every other type is an exact match.
    /// </summary>
    public List<LiveSkillInfo> GetMakeSkillList(LiveSkillType _type)
    {
        var list = new List<LiveSkillInfo>();
        foreach (var i in mDicLiveSkillInfo.Values)
        {
            switch (_type)
            {
                case LiveSkillType.caiji:
                    {
                        if (i.skillType <= LiveSkillType.find)
                        {
                            list.Add(i);
                        }
                    }
                    break;
                default:
                {
                    if (i.skillType == _type)
                    {
                        list.Add(i);
                    }
                }
                    break;
            } 
        }

        return list;
    }

    public LiveSkillInfo FindLiveSkill(int _configid)
    {
        LiveSkillInfo liveskillinfo;
        if (mDicLiveSkillInfo.TryGetValue(_configid, out liveskillinfo))
        {
            return liveskillinfo;
        }
        return null;
    }

    // 没有学过的做“技能列表” 主要用于
    public List<LiveSkillInfo> GetNotLearnLiveSkillInfoList(LiveSkillType _type)
    {
        var iList = new List<LiveSkillInfo>();
        foreach (var j in mDicLiveSkillInfo.Values)
        {
            if (j.skillType == _type && !j.hasLearn)
            {
                iList.Add(j);
            }
        }
        return iList;
    }

    /// <summary>
    /// An unknown config id is ignored and raises no event.
    /// </summary>
    public void AddLiveSkill(ServerLiveSkillData _liveskill)
    {
        var liveskillinfo = FindLiveSkill(_liveskill.configid);
        if (liveskillinfo != null)
        {
            liveskillinfo.level = _liveskill.level;
		    liveskillinfo.state = _liveskill.state;
		    liveskillinfo.proficiency = _liveskill.proficiency;
            liveskillinfo.hasLearn = true;
            if (actionLearnSkillListChange != null)
            {
                actionLearnSkillListChange();
            }
        }
    }

    /// <summary>
    /// The skill object stays in the dictionary with its last level; only hasLearn is reset.
    /// </summary>
    public void DelLiveSkill(int _configid)
    {
        var liveskillinfo = FindLiveSkill(_configid);
        if (liveskillinfo != null)
        {
            liveskillinfo.hasLearn = false;
            if (actionLearnSkillListChange != null)
            {
                actionLearnSkillListChange();
            }
        }
    }

    /// <summary>
    /// The config id must exist, because the result is used unchecked, and _value must parse as an
    /// int. The update event fires for every attribute, including ones this switch does not handle.
    /// </summary>
    public void OnUpdateLiveSkillAttribute(int _configid, LiveSkillAttribute _attri, string _value)
    {
        var liveskillinfo = FindLiveSkill(_configid);
        switch (_attri)
        {
            case LiveSkillAttribute.level:

                liveskillinfo.level = int.Parse(_value);
                // Gathering skills submit an achievement only for type config 1 or 3, while every
                // non-gathering skill submits the making achievement.
                if (liveskillinfo.skillType == LiveSkillType.caiji)
                {
                    if (liveskillinfo.skillTypeConfig == 1)
                    {
                        PlatformAPI.Instance.SubmitAchievements(AchievementType.WakuangSkillLevel, liveskillinfo.level);
                    }
                    if (liveskillinfo.skillTypeConfig == 3)
                    {
                        PlatformAPI.Instance.SubmitAchievements(AchievementType.FaMuSkillLevel, liveskillinfo.level);
                    }
                }
                else
                {
                    PlatformAPI.Instance.SubmitAchievements(AchievementType.ZhizaoSkillLevel, liveskillinfo.level);
                }
                break;
            case LiveSkillAttribute.proficiency:
                // The notice appears when the incoming proficiency equals the stored one, checked
                // before the value is written.
                if (liveskillinfo.proficiency == int.Parse(_value))
                {
                    if (liveskillinfo.skillType == LiveSkillType.caiji)
                    {
                        GameNotice.ShowNotice(713);
                    }
                    else
                    {
                        GameNotice.ShowNotice(714);
                    }
                }
                
                liveskillinfo.proficiency = int.Parse(_value);
                break;
            case LiveSkillAttribute.stage:

                liveskillinfo.state = int.Parse(_value);
                break;
        }

        
        if (actionLiveSkillAttributeUpdate != null)
        {
            actionLiveSkillAttributeUpdate(liveskillinfo, _attri);
        } 
    }

    public List<LiveSkillInfo> GetLearnSkillInfoList()
    {
        var iList = new List<LiveSkillInfo>();
        /// 目前需求是直接拿出 采集功能，炼锻生产技能中学过的
        foreach (var j in mDicLiveSkillInfo.Values)
        {
            if (j.hasLearn)
            {
                iList.Add(j);
            }
        }
        return iList;
    }

    /// <summary>
    /// The list starts with the given id, so _cdata must not be null, and follows nextCareer until
    /// it reaches 0 or a missing config; a missing id is added before the lookup fails. For
    /// example, 1 to 2 to 3, where 3 has nextCareer 0, gives [1, 2, 3].
    /// </summary>
    public List<int> GetNextCareerList(LiveCareerData _cdata)
    {
        var returnlist = new List<int>();
        returnlist.Add(_cdata.id);
        while (_cdata != null && _cdata.nextCareer != 0)
        {
            returnlist.Add(_cdata.nextCareer);
            _cdata = LoaderManager.Instance.GetConfigData<LiveCareerData>(_cdata.nextCareer);
        }
        return returnlist;
    }

    /// <summary>
    /// Reads CollectionData at _type*100 + level, so type 2 at level 5 reads row 205, and that row
    /// must exist. Each comma-separated item id becomes an ItemInfo with count 0.
    /// </summary>
    public List<ItemInfo> GetCollectMatList(LiveSkillInfo _info, int _type)
    {
        var caijienoughlist = new List<int>();
        var CaijiItem = new List<ItemInfo>();
        var nextData = LoaderManager.Instance.GetConfigData<CollectionData>(_type * 100 + _info.level);
        caijienoughlist = Utils.GetIntListByComma(nextData.items);
        for (int j = 0; j < caijienoughlist.Count; ++j)
        {
            CaijiItem.Add(ItemInfo.NewItemInfo(caijienoughlist[j], 0));
        }
        return CaijiItem;
    }

    /// <summary>
    /// Same key scheme for the next level, so type 2 at level 5 reads row 206. A missing row gives
    /// an empty list.
    /// </summary>
    public List<ItemInfo> GetNextLvCollectMatList(LiveSkillInfo _nowinfo, int _type)
    {
        var caijienoughlist = new List<int>();
        var CaijiItem = new List<ItemInfo>();
        var nextData = LoaderManager.Instance.GetConfigData<CollectionNextItemData>(_type * 100 + _nowinfo.level + 1);
        if (nextData != null)
        {
            caijienoughlist = Utils.GetIntListByComma(nextData.item);
            for (int j = 0; j < caijienoughlist.Count; ++j)
            {
                CaijiItem.Add(ItemInfo.NewItemInfo(caijienoughlist[j], 0));
            }
            return CaijiItem;
        }
        return CaijiItem;
    }

    //获取全部的采集skillinfo，获取的途径全开，为了保持统一的数据，每种获取一个LIVE 班，目前有3种
    public List<LiveSkillInfo> GetAllCollectSkillInfo()
    {

        // The result keeps the order in which each gathering type first appears in config.
        var alllivedata = LoaderManager.Instance.GetAllConfigData<LiveSkillData>();
        var newIteminfo = new List<LiveSkillInfo>();
        var addedTypes = new List<LiveSkillType>();
        for (int j = 0; j < alllivedata.Count; ++j )
        {
            // Takes the first skill of each gathering type 1 to 3. The lookup is made once per
            // gathering type, and an empty list throws.
            if (alllivedata[j].type <= 3 && !addedTypes.Contains((LiveSkillType)alllivedata[j].type))
            {
                addedTypes.Add((LiveSkillType)alllivedata[j].type);
                newIteminfo.Add(Instance.GetMakeSkillList((LiveSkillType)alllivedata[j].type)[0]);
            }
        }
        return newIteminfo;
    }

    /// <summary>
    /// True when the config entry for the team's bag number is the last entry of the bag cost
    /// table, so no further row follows it.
    /// </summary>
    public bool CanNotAddBagNum()
    {
        var allbagInfo =LoaderManager.Instance.GetAllConfigData<CollectionBagCostData>();
        var mybagdata = LoaderManager.Instance.GetConfigData<CollectionBagCostData>(MyTeamInfo.Instance.caijiBagNum);
        if (allbagInfo[allbagInfo.Count - 1] == mybagdata)
        {
            //最大值
            return true;
        }
        return false;
    }

    public void GetLiveSkillNpc(LiveSkillInfo _lsinfo, NpcInfo _npcInfo)
    {
        if (actionLiveSkillNpc != null)
        {
            actionLiveSkillNpc(_lsinfo, _npcInfo);
        }
    }

    /// <summary>
    /// Counts only items in the bag place and stops at the first short material. An empty material
    /// list counts as enough.
    /// </summary>
    public bool IsMatEnough(CombinItemInfo info)
    {

        var needitemList = info.GetMatList();
        foreach (var j in needitemList)
        {
            var ownnum = BagManager.Instance.GetItemCountByConfigID(j.configID, DraviLix.Place.BAG);
            if (ownnum < j.count)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// skillinfo stays null when no skill of _type has config id _liveSkillid, and the window then
    /// opens with null in that slot.
    /// </summary>
    public void OpenMakeLiveWindowByCurPage(LiveSkillType _type, int _itemconfigId, int _liveSkillid = 0)
    {
        // 这里传入前两个参数只为了现实当前item对应的生活技能界面
        LiveSkillInfo skillinfo = null;
        var temp = Instance.GetMakeSkillList(_type);
        for (int i=0; i <temp.Count; i++)
        {
            if (temp[i].configId == _liveSkillid)
            {
                skillinfo = temp[i];
                break;
            }
        }
        BagObjectInfo itemInfo;
        // wuqi, fangju and shipin build an EquipInfo; every other type builds an ItemInfo.
        if (_type == LiveSkillType.wuqi || _type == LiveSkillType.fangju || _type == LiveSkillType.shipin)
        {
            itemInfo = EquipInfo.NewEquipInfo(_itemconfigId, 0, null);
        }
        else
        {
            itemInfo = ItemInfo.NewItemInfo(_itemconfigId, 0);
        }

        if (itemInfo != null)
        {
            UIManager.Instance.OpenWindowByParamList<MakeLiveWindow>(new List<object>(){ _type , skillinfo, itemInfo});
        }
        else
        {
            UnityEngine.Debug.LogError("Can not find item or equip id = " + _itemconfigId);
        }
    }


    /// <summary>
    /// Gathers every combin item from the skills listed under each LiveSkillType value, then
    /// matches on both configID and itemType. Skills returned for caiji can also come back under
    /// their own type, so duplicates can occur, but they do not change a presence check.
    /// </summary>
    public bool LiveSkillHasThisItem(BagObjectInfo _info)
    {
        var hasthisitem = new List<BagObjectInfo>();
        foreach (LiveSkillType i in System.Enum.GetValues(typeof (LiveSkillType)))
        {
            var temp = Instance.GetMakeSkillList(i);
            for (int j = 0; j < temp.Count; j++)
            {
                var piece = temp[j].GetCombinItemList(temp[j]);
                for (int k = 0; k < piece.Count; k++)
                {
                    hasthisitem.Add(piece[k]);
                } 
            }
        }
        for (int j = 0; j < hasthisitem.Count; j++)
        {
            if (hasthisitem[j].configID == _info.configID && hasthisitem[j].itemType == _info.itemType)
            {
                return true;
            }
        }
        return false;
    }

    public void GetMakeNeedJewelListId(List<int> _list)
    {
        mMakeNeedJewelListId = _list;
    }

    public void OnCaijiSuccess()
    {
        if(actionCaijiSuccess != null)
        {
            actionCaijiSuccess();
        }
    }

    /// <summary>
    /// Starts as true and is read and written only through isBind.
    /// </summary>
    private bool bind = true;

    public bool isBind
    {
        get { return bind; }
        set { bind = value; }
    }
}
