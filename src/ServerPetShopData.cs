using System;
using System.Collections.Generic;

/// <summary>
/// One pet-shop listing as the server sends it (PetShopInfo, PetShopSellInfo).
/// The ack that carries it fills the fields.
/// </summary>
public class ServerPetShopData
{
    public long id;
    public int configid;
    public int price;
    public List<ServerSkill> assistantSkills = new List<ServerSkill>();
    public int basegrowth;
    public long endtime;
    public long growstar;
    public long ownerid;
    public int petsoulskillcount;
    public long petshopid;
    /// <summary>
    /// Greater than 0 for a rare pet.
    /// </summary>
    public int rare;
}
