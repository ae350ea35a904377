/*
 * Enumerations for player progress, team actions and team state; only the two team enums are
 * marked Serializable.
 */
using System;
using Ionic.Zlib;
using ProtoBuf;
using LitJson;

using DraviLix;

namespace DraviLix
{ 
	//玩家进度
	public enum PlayerProgressType
	{
		/// <summary>
		/// Zero maps here, so an unset value means none.
		/// </summary>
		none = 0,
		caiji,
		treasure,
        openbox,
	}
     
	//队伍行为类型，主客队伍行为相同。
	[Serializable]
	public enum TeamActionType
	{
		add = 0,       //加入
		back,          //离开
		call_back,     //T出
	}
    
	//队伍状态
	[Serializable]
	public enum TeamStateType
	{
		inteam = 0,      //加入队伍
		leaveteam,       //离开队伍
	}

}
