/// <summary>
/// 请求的排行榜类型
/// </summary>
public enum RankWindowType
{
	local_partner = 1,
	local_pet = 2,
	world_guild = 3,
	/// <summary>
	/// No member takes 4 or 5, so local_jjc is 6.
	/// </summary>
	local_jjc = 6,
	world_surivel = 7,
	world_cr = 8,
	world_kingGift = 9,
	last_world_kingGift = 10,
	pet_arena_local = 11,
	pet_arena_world = 12,
	/// <summary>
	/// Three members share this line, valued 13 to 15.
	/// </summary>
	tower = 13, legion = 14, treasuremapPass = 15
}
