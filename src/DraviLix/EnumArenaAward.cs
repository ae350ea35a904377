using System;


namespace DraviLix
{
    [Serializable]
    public enum EnumArenaAward
    {
        /// <summary>
        /// Starts at 1: jin 1, yin 2, tong 3.
        /// </summary>
        jin = 1,
        yin = 2,
        tong = 3
    }

    [Serializable]
    public enum EnumNpcAwardType
    {
		treasure = 1,      //rest - caijitishi
		treasure_boss = 2, //rest - caijitishi
		bonfire_chest = 3, //rest - caijitishi
		hero_ghost = 4,    //rest - caijitishi-birthnpc
		/// <summary>
		/// No member has 5; invade follows hero_ghost at 4 with 6.
		/// </summary>
		invade = 6,        //rest - shouweijiu
		invase_boss1 = 7,  //rest - shouweijiu - monster结束
		invase_boss2 = 8,  //rest - shouweijiu - monster结束
		invase_boss3 = 9,  //rest - shouweijiu - monster结束
		invase_boss4 = 10, //rest - shouweijiu - monster结束
		invase_boss5 = 11, //rest - shouweijiu - monster结束
		invase_boss6 = 12, //rest - shouweijiu - monster结束
		invase_boss7 = 13, //rest - shouweijiu - monster结束
		treasure_fall = 14, //rest - caijitishi
        /// <summary>
        /// Members from here carry no rest note.
        /// </summary>
        guild_robber = 15,
        tower_boss_easy = 16,
        tower_boss_hard = 17
    }
}
