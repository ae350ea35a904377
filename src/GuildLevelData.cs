using UnityEngine;

/// <summary>
/// Row of the guild level table; the id is the guild level itself.
/// </summary>
[System.Serializable]
public class GuildLevelData
{
	public int id;//公会等级
	/// <summary>
	/// Funds and prosperity are separate resources, each with upgrade, upkeep and daily costs.
	/// </summary>
	public int needFounds;//升级所需经验
	public int costFounds;//维持公会开销
	public int downFounds;//升级降级开销
	public int needBoom;//升级所需繁荣度
	public int costBoom;//维持公会下降繁荣度
	public int dayCostFounds;//每日开销
	public int number;//上限数量
	public int levelid;//等级开放特权id
	public int shopid;//商城开放等级
	/// <summary>
	/// Level at which the second manager slot opens; the next field holds it for the third.
	/// </summary>
	public int managerTwo;//第二个管理员开放等级 
	public int managerThree;//第三个管理员开放等级 
	public int bonFireBuff;//BUFFID
	public int bossBuff;//打BOSSBUFFID
	public int skillLevel;//技能大厅开放等级
	public int boosNpc;//根据等级改变NPCID
	public int boxNpc;//根据等级改变NPCID
	public int boxNum;//玩家等级开发数量
	public int bonFire;//升级改变特效ID
	public int worldBossPlus;//世界BOSS加成
	public int shopNpcID;//商城NPCID
	public int skillNpcID;//技能NPCID
	public int openFireNeed;//开启篝火所需繁荣度
}
