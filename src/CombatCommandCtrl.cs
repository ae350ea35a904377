/*
 * Runs the command phase of a combat turn for the player's master partner and, when it is still on
 * the stage, that partner's current companion. OnStartCommand fills a queue with one or two
 * entries. Each OnUpdate tick works on the head of the queue: the first tick hands it to
 * CombatStage.OnCommand, and later ticks wait, then issue a default command. The default comes
 * from a per-turn override pushed through PushCurTurnDefineSkill, or else from the saved
 * GameRecord. OnFinishCommand pops the head, and the last pop reports the turn count through
 * actionCommandFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombatCommandCtrl {

	public System.Action<int> actionCommandFinish;

	private int mTurnCount = 0;
	private Queue<CommandData> mQuCommand = new Queue<CommandData>();
	/// <summary>
	/// Keyed by winPlayer.id, and cleared at the start of every turn, so an override here only
	/// replaces the saved GameRecord choice for the current turn.
	/// </summary>
	private Dictionary<long, DraviLix.WinAotoCommandRecord> mDicCurTurnDefineSkill = new Dictionary<long, DraviLix.WinAotoCommandRecord>();
	private float mCountTime = 0f;
	private bool mbContinueCombat = false;

    bool mbIsCommandIng = false;

	public void OnStartCommand(DraviLix.WinWaitResult _turn)
	{
		mDicCurTurnDefineSkill.Clear();
		mTurnCount = _turn.turnCount;
		mCountTime = 0f;
		// When curTime is not positive, a manual-mode fallback in OnUpdate also switches the stage
		// into aoto state.
		mbContinueCombat = _turn.curTime > 0;

		WinCtrl winMaster = CombatStage.Instance.FindWinCtrl(MyTeamInfo.Instance.masterPartner.id);
		if(winMaster == null)
		{
			Debug.LogError("why start command error!!");
			return;
		}

		mQuCommand.Clear();
		mQuCommand.Enqueue(new CommandData(winMaster));
        // The companion is queued only if its WinCtrl can still be found by id on the stage.
        if (winMaster.nowCombatCtrl != null && CombatStage.Instance.FindWinCtrl(winMaster.nowCombatCtrl.winPlayer.id) != null)
        {
            mQuCommand.Enqueue(new CommandData(winMaster.nowCombatCtrl));
        }
	}

	public void PushCurTurnDefineSkill(long _ctrl, DraviLix.WinCommandType _cmdType, int _configID)
	{
		DraviLix.WinAotoCommandRecord record = new DraviLix.WinAotoCommandRecord(_cmdType, _configID);
		// A second push for the same id replaces the first.
		mDicCurTurnDefineSkill[_ctrl] = record;
	}

	void OnCommand(CommandData _cd)
	{
        mbIsCommandIng = true;
		CombatStage.Instance.OnCommand(_cd.winCtrl);
	}

	public bool hasFinish
	{
		get {
			// This is also true before the first OnStartCommand, and after a failed start that
			// logged an error.
			return mQuCommand.Count <= 0;
		}
	}

	public void OnFinishCommand()
	{
		
        // Clearing the flag lets the next OnUpdate call OnCommand for the new head of the queue.
        mbIsCommandIng = false;

        if (CombatStage.Instance.nowCommandCtrl != null) 
        {
            CombatStage.Instance.CurTurnCommandFinish(CombatStage.Instance.nowCommandCtrl);
            CombatStage.Instance.nowCommandCtrl.SetReady(true);
        }
		if(mQuCommand.Count > 0) 
		{
			mQuCommand.Dequeue();
            // The callback fires only when this dequeue empties the queue, so it runs once per
            // filled queue.
            if (mQuCommand.Count == 0 && actionCommandFinish != null)
		    actionCommandFinish(mTurnCount);
		}
	}

	public void OnUpdate()
	{
        if (mQuCommand.Count <= 0)
            return;

        CommandData cd = mQuCommand.Peek();
        if (!mbIsCommandIng)
        {
            OnCommand(cd);
            return;
        }

		// The counter runs only after OnCommand has been issued. For example, with a wait of 2 and
		// a step of 0.02, the fallback fires on the 100th tick.
		mCountTime += GameTime.fixDeltaTime;
        if (CombatStage.Instance.combatFightState == CombatFightState.aoto)
        {
            if (mCountTime >= CombatStage.aotoTurnWaitCD)
            {
                OnDefinCommand(cd);
            }
        }
        else 
        {
            // Manual mode uses the stage's own waitCDTime instead of the local counter.
            if (CombatStage.Instance.waitCDTime <= 0)
            {
                OnDefinCommand(cd);
                if (!mbContinueCombat) CombatStage.Instance.OnSetCombatFightState(CombatFightState.aoto);
            }
        }

	}

    void OnDefinCommand(CommandData _cdata)
    {
        WinCtrl ctrl = _cdata.winCtrl;
		if(ctrl == null)
		{
			Debuger.LogError("OnDefinCommand error!!!");
			OnFinishCommand();
			return;
		}
		
		DraviLix.WinAotoCommandRecord record;
		// A per-turn override wins; otherwise the record saved for this player id is used.
		if(!mDicCurTurnDefineSkill.TryGetValue(ctrl.winPlayer.id, out record))
		{
			record = GameRecord.GetRecordAotoDefineSkill(ctrl.winPlayer.id);
		}

		if(record.cmdType == DraviLix.WinCommandType.item)
		{
			ItemInfo itemInfo = CombatStage.Instance.FindItemByConfigID(record.configID);
			if(itemInfo == null)
			{
				// When the item is no longer found, the saved record is reset to skill 0, so later
				// turns do not try the item again.
				GameRecord.SetRecordAotoDefineSkill(ctrl.winPlayer.id, DraviLix.WinCommandType.skill, 0, string.Empty);

				record.cmdType = DraviLix.WinCommandType.skill;
				record.configID = 0;
			}
		}


		switch(record.cmdType)
		{
		case DraviLix.WinCommandType.escape:
			CombatStage.Instance.EscapeCombat(ctrl);
			break;

			//使用物品
		case DraviLix.WinCommandType.item:
			ItemInfo item = CombatStage.Instance.FindItemByConfigID(record.configID);
			CombatStage.Instance.UseCombatItem(ctrl, item, record.targets);
			break;

			//使用防御
		case DraviLix.WinCommandType.defense:
			CombatStage.Instance.UseDefense(ctrl);
			break;

		default:
			// A configID of 0 or less, or a skill the player lacks, falls back to baseNormalSkill.
			SkillInfo skill = record.configID <= 0 ? null : ctrl.info.GetCombatSkill(record.configID);
			CombatStage.Instance.UseFinalSkill(ctrl, skill == null ? ctrl.info.baseNormalSkill : skill, null);
			break;
		}
			
    }

	public class CommandData
	{
		public WinCtrl winCtrl;

		public CommandData(WinCtrl _wc){
			this.winCtrl = _wc;
		}
	}
}
