/*
 * Forces the unit to defend on configured turns. OnInit parses comma-separated turn numbers from
 * param. OnTurnAI issues a WinDefenseCommand when the current combat turn is listed, returning
 * WinAIParam(1), and returns WinAIParam(0) otherwise.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
	/**
	 * 某几个指定回合强制防守Ai
	 * param 配置回合数 逗号 拆分
	 */
	public class DefenseAI : WinAI {
		/// <summary>
		/// Shrinks as combat goes on, because each OnTurnAI call removes turns earlier than the
		/// current one; duplicate turns are kept.
		/// </summary>
		List<int> mListDefenseTurn = new List<int>();
		public DefenseAI(){
		}
		
		public override WinAIType winAIType
		{
			get{ return WinAIType.DefenseAI; }
		}
		
		override public void OnInit(){
			if(!string.IsNullOrEmpty(param)){
				string[] _ss = param.Split(WinUtils.defineCommaSplitChar,StringSplitOptions.RemoveEmptyEntries);
				foreach(string _str in _ss){
					mListDefenseTurn.Add(int.Parse(_str));
				}
			}
		}
		
		override public WinAIParam OnTurnAI(WinCombat _wincombat,WinPlayer _wp, WinAIParam _aiParam){
			//判断回合数
			mListDefenseTurn.RemoveAll((a)=> a < _wincombat.nowCombatTurn );
			// Only a listed turn triggers defence; e.g. param "3,5" defends on turns 3 and 5.
			if(mListDefenseTurn.Contains(_wincombat.nowCombatTurn)){
				WinDefenseCommand _c =new WinDefenseCommand();
				_c.playerid = _wp.id;
				_wincombat.OnCommand(_c);
				// Returns 1 after issuing the command; the 0 below means no command was sent.
				return new WinAIParam(1);
			}
			return new WinAIParam(0);
		}
	}
}
