/*
 * Makes the unit defend whenever HasGrapPet reports true for the combat, returning WinAIParam(1)
 * after sending the command and WinAIParam(0) otherwise.
 */
namespace DraviLix
{
	/**
	 * 有抓宠时防守AI
	 */
	public class GrapDefenseAI : WinAI {
		public GrapDefenseAI(){
		}
		
		public override WinAIType winAIType
		{
			get{ return WinAIType.GrapDefenseAI; }
		}
		
		override public void OnInit(){
		}
		
		override public WinAIParam OnTurnAI(WinCombat _wincombat,WinPlayer _wp, WinAIParam _aiParam){
			//判断是否有抓宠
			if(_wincombat.HasGrapPet()){
				WinDefenseCommand _c =new WinDefenseCommand();
				_c.playerid = _wp.id;
				_wincombat.OnCommand(_c);
				return new WinAIParam(1);
			}
			return new WinAIParam(0);
		}
	}
}
