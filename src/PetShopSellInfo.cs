/*
 * Represents one numbered selling slot filled from a ServerPetShopData record. UpdateInfo either
 * fills the slot or, given null, resets it so that isEmpty becomes true. Remaining time, expiry
 * and isGet are worked out on each read from the stored end time and price.
 */
using UnityEngine;

public class PetShopSellInfo 
{
    protected PetShopSellInfo(){}
    public PetShopSellInfo(int _index)
    {
        index = _index;
    }

    /// <summary>
    /// 是否是自己拥有的宠物店item
    /// </summary>
    public bool IsOwner { get { return isOwner; } }

    public int index;

    public long petshopid;
    #region private info
    long mOverTime;
    #endregion

    #region property
    /// <summary>
    /// 宠物信息
    /// </summary>
    public PartnerInfo partnerInfo;

    /// <summary>
    /// 服务器上的数据
    /// </summary>
    public ServerPetShopData serverData;

    public int leftTime { get { return (int)(mOverTime - GameTime.CurrentTime); } }

    public bool isOverTime { get { return leftTime < 0; } }

    public bool isEmpty { get { return petshopid == 0; } }

    /// <summary>
    /// Price is stored here exactly as received, so any zero or negative value makes isGet true.
    /// </summary>
    public bool isGet { get { return price <= 0; } }

    public int price;

    bool isOwner = false;
    #endregion


    public void UpdateInfo(ServerPetShopData _severdata)
    {
        // A null record empties the slot: petshopid 0 makes isEmpty true, and leftTime becomes the
        // negative of the current time, so isOverTime is true whenever that time is positive.
        if (_severdata == null)
        {
            petshopid = 0;
            partnerInfo = null;
            mOverTime = 0;
            price = 0;
            isOwner = false;
            return;
        }
        petshopid = _severdata.petshopid;
        partnerInfo = PartnerInfo.NewPartnerInfo(_severdata.configid, new MyTeamInfo(), _severdata.id);
        partnerInfo.SetGrowStar(_severdata.growstar);
        partnerInfo.baseGrowth = _severdata.basegrowth;
        partnerInfo.level = 1;// 购买状态显示时都是按1级显示
        foreach (var a in _severdata.assistantSkills)
        {
            partnerInfo.AddSkill(a, false);
        }
        partnerInfo.petsoulSkillCount = _severdata.petsoulskillcount;
        
        mOverTime = _severdata.endtime;
        price = _severdata.price;
        isOwner = _severdata.ownerid == MyTeamInfo.Instance.id;
    }
}
