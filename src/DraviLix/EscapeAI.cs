/*
 * On the single turn parsed from param, issues a WinEscapeCommand for this unit and returns
 * WinAIParam(1); on any other turn it returns WinAIParam(0).
 */
namespace DraviLix
{
	/**
	 * 指定回合逃跑AI
	 * param 配置回合数
	 */
	public class EscapeAI : WinAI {
		/// <summary>
		/// Stays 0 when param is empty, so escape then fires only if the combat turn equals 0.
		/// </summary>
		int mEscapeTurnCount;
		public EscapeAI(){
		}
		
		public override WinAIType winAIType
		{
			get{ return WinAIType.EscapeAI; }
		}
		
		override public void OnInit(){
			if(!string.IsNullOrEmpty(param)){
				mEscapeTurnCount = int.Parse(param);
			}
		}
		
		override public WinAIParam OnTurnAI(WinCombat _wincombat,WinPlayer _wp, WinAIParam _aiParam){
			//判断回合数
			if(mEscapeTurnCount  == _wincombat.nowCombatTurn){
				WinEscapeCommand _c =new WinEscapeCommand();
				_c.playerid = _wp.id;
				_wincombat.OnCommand(_c);
				return new WinAIParam(1);
			}
			return new WinAIParam(0);
		}
	}
}
