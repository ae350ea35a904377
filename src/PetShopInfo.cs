/*
 * Holds one pet shop listing. UpdateInfo copies a ServerPetShopData record into price, seller,
 * expiry and a newly built PartnerInfo used for display, and derives the isGet and ownership
 * flags. petshopid is set only by the constructor and is not changed by updates.
 */
using UnityEngine;

/// <summary>
/// 宠物商店信息
/// </summary>
public class PetShopInfo
{
    public PetShopInfo(long _petshopid)
    {
        petshopid = _petshopid;
    }

    public long petshopid;

    public long id;

    /// <summary>
    /// 是否是自己拥有的宠物店item
    /// </summary>
    public bool IsOwner { get { return isOwner; } }
    /// <summary>
    /// 配置表id
    /// </summary>
    public int configid;
    /// <summary>
    /// 所有者
    /// </summary>
    public long saler;

    /// <summary>
    /// 价格
    /// </summary>
    public int price;

    /// <summary>
    /// 出售结束时间
    /// </summary>
    public long endtime;

    public bool isGet;

    public void UpdateInfo(ServerPetShopData _data)
    {
        // The sign of the raw price carries the isGet flag, so price keeps only the magnitude; a
        // raw -50 gives price 50 and isGet true.
        price = Mathf.Abs(_data.price);
        saler = _data.ownerid;
        id = _data.id;
        // A new PartnerInfo is built on every update, so the skills added below do not pile up
        // across repeated calls.
        sellPartnerInfo = PartnerInfo.NewPartnerInfo(_data.configid, new MyTeamInfo(), _data.id);
        sellPartnerInfo.SetGrowStar(_data.growstar);
        sellPartnerInfo.baseGrowth = _data.basegrowth;
        sellPartnerInfo.level = 1;// 购买状态显示时都是按1级显示
        foreach (var a in _data.assistantSkills)
        {
            sellPartnerInfo.AddSkill(a, false);
        }
        sellPartnerInfo.petsoulSkillCount = _data.petsoulskillcount;
        sellPartnerInfo.isRarePet = _data.rare > 0;

        configid = _data.configid;
        endtime = _data.endtime;
        isGet = _data.price <= 0;
        isOwner = saler == MyTeamInfo.Instance.id;
    }
    /// <summary>
    /// 剩余出售时间
    /// </summary>
    public int showEndTime { get { return (int)(endtime - GameTime.CurrentTime); } }

    /// <summary>
    /// 商店出售的宠物信息
    /// </summary>
    public PartnerInfo sellPartnerInfo;

    bool isOwner;

    public int GetAttribute()
    {
        return 0;
    }

}
