/*
 * Plays back one combat turn from the server, one command at a time. OnGoTurn fills mQuTurn. GoOn
 * dequeues the next command, finds its acting controller, adds it to mTurnCtrlList and sends it to
 * a handler by command type. Most handlers run a coroutine on CombatStage.Instance; the item and
 * default paths finish within the same call. Each handler path ends in OnEndCommand, which removes
 * the controller, calls GoOn again once no controller is active, and raises actionTurnFinish when
 * nothing is left. A skill command can start the next skill command immediately, so two
 * controllers can be active at once; per-attacker sequencing state is kept in mDicSkillActionData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// 管理器 战斗指令 回合处理器。
/// 需要根据 行动顺序 排序（井打输出）。
/// </summary>
public class CombatCommandResCtrl
{
	/// <summary>
	/// Raised from OnEndCommand with mTurnCount once the queue and the active list are both empty
	/// after a command ends.
	/// </summary>
	public System.Action<int> actionTurnFinish;
	private int mTurnCount;
	private float lastCommandTime;

	//因为服务器 transmit 感觉有BUG，所以 只采用 执行行动指令  2014.7.24

	private Queue<WinCommandRes> mQuTurn = new Queue<WinCommandRes>();

	/// <summary>
	/// Controllers whose command is still playing. It usually holds one entry; a chained skill from
	/// GoOn adds a second, and CanTriggerContinueAttack refuses to chain when two are already
	/// present.
	/// </summary>
	private List<WinCtrl> mTurnCtrlList = new List<WinCtrl>();

	//魔针连击的记录
	protected class SkillActionData
	{
		/// <summary>
		/// The controller this record is keyed by in mDicSkillActionData; SkillActiong looks it up
		/// with the attacker.
		/// </summary>
		public WinCtrl targetWinCtrl;//攻击目标
		/// <summary>
		/// Index into attackParamInfoList of the attack step now playing; SkillActiong advances it
		/// after each step finishes.
		/// </summary>
		public int curAttackParamCount;//目前攻击 值
		/// <summary>
		/// One entry per attack step, rebuilt by SkillActiong each time the attacker uses a skill.
		/// </summary>
		public List<AttackParamInfo> attackParamInfoList = new List<AttackParamInfo>();

		public SkillActionData(WinCtrl _wc)
		{
			targetWinCtrl = _wc;
		}

		public bool HasContinueYuanHu(WinCtrl _yuanhuer)
		{
			// Only entries after the current step are scanned. With curAttackParamCount 1 and four
			// entries, indices 2 and 3 are checked; on the last step the loop body never runs and
			// the result is false.
			for (int i = curAttackParamCount + 1; i < attackParamInfoList.Count; ++i)
			{
				if (attackParamInfoList[i].yuanhuCtrl == _yuanhuer)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Records are created on first lookup by GetSkillActionData and reused across skills, which is
	/// why SkillActiong clears the list before refilling it.
	/// </summary>
	private Dictionary<WinCtrl, SkillActionData> mDicSkillActionData = new Dictionary<WinCtrl, SkillActionData>();



	//获取当前 攻击执行 战斗控制器
	public WinCtrl turnCtrl
	{
		get
		{
			// Returns null when no command is playing.
			if (mTurnCtrlList.Count > 0)
			{
				return mTurnCtrlList[0];
			}

			return null ;
		}
	}


	/// <summary>
	/// 行动。
	/// </summary>
	public void OnGoTurn(WinTurnResult _turn)
	{
		// The queue is rebuilt for each turn; defense (truce) commands go first in their original
		// order, then everything else in server order.
		mTurnCount = _turn.turnCount;

		// Drops any commands still queued from a previous turn.
		mQuTurn.Clear();
		// Set only when the local master partner's escape command succeeded.
		bool istruce = false;
		//优先执行 进符指令，并检查自己是否逃跑
		foreach(WinCommandRes cmd in _turn.turnList)
		{
			if(cmd.commandType == WinCommandType.defense)
			{
				mQuTurn.Enqueue(cmd);
			}
			else if(cmd.commandType == WinCommandType.escape && cmd.playerid == MyTeamInfo.Instance.masterPartner.id
				&& ((WinEscapeCommandRes)cmd).result == WinEscapeCommandResult.success)
			{
				//自己撤了。
				istruce = true;
			}
		}

		foreach(WinCommandRes cmd in _turn.turnList)
		{
			// Example: server order [skill A, defense B, escape C, defense D] is queued as B, D,
			// A, C.
			if ((cmd.commandType != WinCommandType.defense))
			{
				mQuTurn.Enqueue(cmd);
			}
		}

		// When the local master partner escapes successfully, the rest of the turn is not played
		// and actionTurnFinish is never raised for this turn.
		if(istruce)
		{
			//自己执行了逃跑指令，直接 退出。
			MainGame.Instance.OnBackLastUonCombatLevel();
		}
		else
		{
			// Starts the first command; the rest follow through OnEndCommand.
			GoOn();
		}
	}


	/// <summary>
	/// 执行 buff命中。
	/// </summary>
	protected void OnProduceBuffDamage(WinSkillCommandRes _turn, WinCtrl winCtrl)
	{
		foreach(WinDamage damage in _turn.damages)
		{
			// Global damages go to the stage with no attacker or skill; the other damages are
			// applied to their target only if it is found.
			if(damage.damageTriggle == DamageTriggle.global)
			{
					CombatStage.Instance.OnDamageBuff(null, null, damage);
			}
			else
			{
				var win = CombatStage.Instance.FindWinCtrl(damage.targetid);
				if(win != null)
				{
					// Skill info built from the command's skill id and passed to OnDamageValue
					// along with the damage values.
					var ski = SkillInfo.NewSkillInfo(_turn.skillid);//休闲一个 技能的 假数据，防止某些依赖加载
					win.OnDamageValue(null, null, damage, new PerDamageData(damage.value, damage.subhp, damage.submp), false, 1, ski);
					win.OnDamageBuff(null, null, damage);
				}
			}
		}

		// GoOn calls this with a null controller for commands whose playerid is 0, so ending here
		// moves the queue on without removing a real controller.
		OnEndCommand(winCtrl);;
	}

	/// <summary>
	/// 技能在行动。
	/// </summary>
	protected void OnUseSkill(WinSkillCommandRes _turn, WinCtrl mTurnCtrl)
	{
		// A successful skill plays its damages; every other result goes to SkillFailActiong, which
		// only shows a notice and ends the command.
		if(_turn.result == WinSkillCommandResult.success)
		{
			//正常执行
			OnUseSkill(_turn.skillid, _turn.damages, mTurnCtrl);
		}
		else
		{
			//失败的消息解析
			CombatStage.Instance.StartCoroutine(SkillFailActiong(_turn, mTurnCtrl));
		}
	}

	protected void OnUseSkill(int _skillid, List<WinDamage> _damagelist, WinCtrl mTurnCtrl)
	{
		// The acting controller's own skill is looked up first, with a fallback built from the id.
		// If both fail, the command ends at once without animation.
		SkillInfo mTurnSkill = mTurnCtrl.info.GetCombatSkill(_skillid);
		if (mTurnSkill == null)
		{
			mTurnSkill = SkillInfo.NewSkillInfo(_skillid);
		}
		if (mTurnSkill == null)
		{
			Debuger.LogError("Can not Find The skillinfo by Id = " + _skillid);
			OnEndCommand(mTurnCtrl);
			return;
		}
		//skill damage = 0
		if (_damagelist == null || _damagelist.Count <= 0)
		{
			OnEndCommand(mTurnCtrl);
			return;
		}

		// The stage's per-turn damage total is reset before the coroutine adds to it.
		CombatStage.Instance.turnSumDamage = 0;
		// SkillActiong ends the command itself with OnEndCommand when its animation is done.
		CombatStage.Instance.StartCoroutine(SkillActiong(_damagelist, mTurnCtrl, mTurnSkill));
		mTurnCtrl.tryAttackSpeak();
	}

	// 获取攻击流程数据
	protected SkillActionData GetSkillActionData(WinCtrl _target)
	{
		SkillActionData data;
		// Creates and stores an empty record the first time a controller is seen.
		if (!this.mDicSkillActionData.TryGetValue(_target, out data))
		{
			data = new SkillActionData(_target);
			this.mDicSkillActionData.Add(_target, data);
		}

		return data;
	}

	/// <summary>
	/// 是否还有连续的元乎
	/// </summary>
	public bool HasContinueYuanHu(WinCtrl _yuanhuer, WinCtrl _target)
	{
		// Looks up the record for _target and checks its steps after the current one for
		// _yuanhuer.
		SkillActionData data = GetSkillActionData(_target);
		return data.HasContinueYuanHu(_yuanhuer);
	}

	/// <summary>
	/// 执行招式。
	/// </summary>
	private IEnumerator SkillActiong(List<WinDamage> _damagelist, WinCtrl mTurnCtrl, SkillInfo mTurnSkill)
	{
		// Real time at the start, logged with the skill id once the skill finishes.
		float skillstarttime = UnityEngine.Time.realtimeSinceStartup;
		//bufferDamage 不在队列里处理,直接处理
		foreach(WinDamage wd in _damagelist)
		{
			// Direct damage and buff entries are applied first, outside the attack sequence. Each
			// direct damage that removes hp waits for the target's hurt animation, so several such
			// entries play one after another.
			if(wd.damageType == DamageType.onlydamage || wd.damageType == DamageType.hidedamage)
			{
				var wc = CombatStage.Instance.FindWinCtrl(wd.targetid);
				if(wc != null)
				{
					wc.OnDamageValue(mTurnCtrl, mTurnSkill.action, wd, new PerDamageData(wd.value, wd.subhp, wd.submp), false, 1, mTurnSkill);
					if(wd.subhp > 0)
					{
						//如果掉血播放被打动作
						var anitime = wc.PlayAnimation(ModleActionType.Hurt, WrapMode.Once);
						yield return new WaitForSeconds(anitime);
					}
				}
			}
			else if(wd.damageType == DamageType.onlybuff)
			{
				var wc = CombatStage.Instance.FindWinCtrl(wd.targetid);
				if(wc != null)
				{
					wc.OnDamageBuff(mTurnCtrl, mTurnSkill, wd);
				}
			}

		}

		// Removes the entries handled above from the list passed in, which is the command's own
		// damages list, so only conventional damages remain to be grouped.
		_damagelist.RemoveAll(a=>a.damageType == DamageType.onlydamage || a.damageType == DamageType.hidedamage || a.damageType == DamageType.onlybuff);

		//conventianol damage

		//生成攻击Param
		var curAttackParamList = GetSkillActionData(mTurnCtrl).attackParamInfoList;
		// Cleared because the record persists from this attacker's previous skill.
		curAttackParamList.Clear();

		//如果有反击的情况，特殊处理->绝技的反击的情况，只出现在绝技上，普通反击不会有这种情况出现 2015.3.11
		var hash = new SortedDictionary<int, List<WinDamage>>();
		
		foreach(WinDamage wd in _damagelist)
		{
			List<WinDamage> list = null;
			if(!hash.TryGetValue(wd.damageCount, out list))
			{
				list = new List<WinDamage>();
				hash.Add(wd.damageCount, list);
			}
			list.Add(wd);
		}

		//按次数读取
		foreach(List<WinDamage> list in hash.Values)
		{
			// Each group yields one step for its non-fanji damages, which is added even if that
			// sublist is empty, and then, if any exist, a separate step with a null skill for its
			// fanji damages. Example: groups {1:[n], 2:[n, fanji]} give three steps.
			var normallist = list.FindAll(a=>a.damageTriggle != DamageTriggle.fanji);
			var fanjilist = list.FindAll(a=>a.damageTriggle == DamageTriggle.fanji);

			var normalparam = new AttackParamInfo(mTurnCtrl, mTurnSkill, normallist);
			
			curAttackParamList.Add(normalparam);

			if(fanjilist != null && fanjilist.Count > 0)//绝技加  新Damge数据
			{
				curAttackParamList.Add(new AttackParamInfo(mTurnCtrl, null, fanjilist));
			}

		}

		foreach(AttackParamInfo atkparam in curAttackParamList)
		{
			// A skill counts as complex when it has more than one step; for example, a single
			// group with a fanji entry already gives two.
			atkparam.isComplexAttack = curAttackParamList.Count > 1;
		}


		if(curAttackParamList.Count > 0)
		{
			// The start and caster durations are waited on only when they are positive.
			float startime = mTurnCtrl.StartTurnSkill(mTurnSkill);//
			if(startime > float.Epsilon)
			{
				yield return new WaitForSeconds(startime);
			}

			float castertime = mTurnCtrl.ShowCasterEffect(mTurnSkill);
			if(castertime > float.Epsilon)
			{
				yield return new WaitForSeconds(castertime);
			}

			bool finishStory = false;
			// Blocks until the attack story reports completion through its callback.
			CombatStage.Instance.combatStoryCtrl.ShowAttackStory(mTurnCtrl, () => { finishStory = true; });
			while (!finishStory)
				yield return null;
			
			var starttime = GameTime.time;

			// mNowCount is compared with mSumCount so that only the last step's damage-finished
			// callback sets damagerover.
			int mSumCount = curAttackParamList.Count;
			int mNowCount = 0;

			//2015.8.28 统一处理。。。
			bool attackerover = mSumCount == 0;
			bool damagerover = mSumCount == 0;

			//并排的技能
			if(mTurnSkill.haveAttackSpace)
			{

				// Steps are started one by one; only the last step's callbacks set attackover and
				// damagerover, so earlier steps are not waited on for their damage.
				if(curAttackParamList.Count > 0)
				{
					bool attackover = false;

					this.GetSkillActionData(mTurnCtrl).curAttackParamCount = 0;

					//并排 如果有两个 排一排攻击，最后一个 反击，这样反击 会在 主角刚攻击最高潮的时候反击到 2015.3.12
					while(this.GetSkillActionData(mTurnCtrl).curAttackParamCount < curAttackParamList.Count)
					{
						var paraminfo = curAttackParamList[this.GetSkillActionData(mTurnCtrl).curAttackParamCount];
						
						// Waits for this step's attacker to leave the attack state before
						// preparing the next attack.
						while (paraminfo.attackCtrl.nowCtrlState == WinCtrlState.attack)
						{
							yield return null;
						}

						if(this.GetSkillActionData(mTurnCtrl).curAttackParamCount == curAttackParamList.Count - 1)//最后一个
						{
							paraminfo.attackCtrl.OnPrepareAttack(paraminfo, 0, (a, b)=>{
								a.OnStartAttack(b, null, ()=>{ attackover = true;}, ()=>{ damagerover = true; });
							});
						}
						else 
						{
							paraminfo.attackCtrl.OnPrepareAttack(paraminfo, 0, (a, b)=>{
								a.OnStartAttack(b, null, null, null);
							});
						}

						while (paraminfo.attackCtrl.nowCtrlState == WinCtrlState.attack)
						{
							yield return null;
						}

						yield return null;
						// Advancing the stored index is what HasContinueYuanHu reads to decide
						// which steps remain.
						this.GetSkillActionData(mTurnCtrl).curAttackParamCount++;
					}

					//吊死，整个 并排技能 处理完之后在往下走。
					while(!attackover)
					{
						yield return null;
					}
				}
			}
			
			else
			{
				// The sequential branch also handles the attacker's cooperators and waits for each
				// step's damage before moving on.
				this.GetSkillActionData(mTurnCtrl).curAttackParamCount = 0;
				while(this.GetSkillActionData(mTurnCtrl).curAttackParamCount < curAttackParamList.Count)
				{
					var paraminfo = curAttackParamList[this.GetSkillActionData(mTurnCtrl).curAttackParamCount];
					#region
					mNowCount++;

					bool attackover = false;
					
					// Waits until the previous step's attacker is neither attacking nor still
					// applying damage.
					while (paraminfo.attackCtrl.nowCtrlState == WinCtrlState.attack || paraminfo.attackCtrl.isDamaging)
					{
						yield return null;
					}

					yield return null;
					

					//攻击者之间的配招
					var cooperativeret = paraminfo.attackerCount;


					// Cooperators take positions 0, 1, …, and the main attacker takes the next
					// one; with two cooperators the main attacker gets position 2.
					int attackpos = 0;
					var hashdic = new Dictionary<WinCtrl, AttackParamInfo>();

					//协助攻击者先开始 施法
					if(paraminfo.hasCooperative)
					{
						foreach(WinCtrl cooper in paraminfo.cooperativeCtrls)
						{
							// Each cooperator attacks the step's target with its own base normal
							// skill.
							AttackParamInfo cooperaapparam = new AttackParamInfo(cooper, cooper.info.baseNormalSkill, paraminfo.targetCtrl);
							cooper.OnPrepareAttack(cooperaapparam, attackpos, (a, b)=>{
								hashdic.Add(a, b);
							});
							attackpos++;
						}
					}

					paraminfo.attackCtrl.OnPrepareAttack(paraminfo, attackpos, (a, b)=>{
						hashdic.Add(a, b);
					});

					//催等上面 预备攻击全准备好
					while(hashdic.Count < cooperativeret)
					{
						yield return null;
					}

					var firstdwc = paraminfo.firstDamageWinCtrl;

					// Prepared attackers are started one at a time; each must report its trigger
					// before the next one starts. A cooperator's hit plays the hurt animation of
					// the step's first damaged controller, and the cooperator ends its skill right
					// after triggering.
					foreach(var citr in hashdic)
					{
						bool hasTriggle = false;
						if(citr.Key != paraminfo.attackCtrl)
						{
							citr.Key.OnStartAttack(citr.Value, _count=>{
								hasTriggle = true;
								if(firstdwc != null)
								{
									firstdwc.PlayHurtAni();
								}
							}, 
								null, 
								()=>{ cooperativeret--;});
						}
						else
						{
							citr.Key.OnStartAttack(citr.Value, _count=>{hasTriggle = true;}, 
								()=>{ attackover = true;}, 
								()=>{ damagerover = mNowCount == mSumCount; cooperativeret--;});
						}

						while(!hasTriggle)
							yield return null;

						if(citr.Key != paraminfo.attackCtrl)
						{
							citr.Key.OnEndUseSkill();
						}
					}

					//2015.8.28
					while(cooperativeret != 0 || attackover == false || paraminfo.attackCtrl.nowCtrlState == WinCtrlState.attack)
					{
						yield return null;
					}
					
					
					this.GetSkillActionData(mTurnCtrl).curAttackParamCount++;
					#endregion
				}
			}
			
			//attackImmediately时吊死，整个 并排技能 处理完之后在往下走。
			if(curAttackParamList.Count > 1)
			{
				while(!damagerover)
				{
					yield return null;
				}
			}
			// attackerover is set by the attacker's end-of-skill callback; the command waits for
			// both flags.
			mTurnCtrl.OnEndUseSkill(()=>{ attackerover = true;});
			
			while(!damagerover)
			{
				yield return null;
			}
			while(!attackerover)
			{
				yield return null;
			}
		} //end count > 0;

		yield return null;

		// Logs the real time the whole skill took.
		float endstarttime = UnityEngine.Time.realtimeSinceStartup;
		{
			if(mTurnSkill != null)
			{
				Debuger.Log("skill = " + mTurnSkill.configID + " " + (endstarttime - skillstarttime));
			}
		}

		OnEndCommand(mTurnCtrl);
	}

	private IEnumerator SkillFailActiong(WinSkillCommandRes _cmd, WinCtrl mTurnCtrl)
	{
		// Notices are shown only for the local team's controllers. For other owners the coroutine
		// ends the command without yielding, so this happens inside the StartCoroutine call.
		if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
		{
			switch(_cmd.result)
			{
			case WinSkillCommandResult.mpnotenough:
				GameNotice.ShowNotice(156);
				break;
			case WinSkillCommandResult.notarget:
				GameNotice.ShowNotice(194);
				break;
			case WinSkillCommandResult.die :
				//攻击目标已死亡
				break;
			default:
				GameNotice.ShowNotice(193);
				break;
			}
			yield return null ;
		}
		OnEndCommand(mTurnCtrl);
	}
	
	/// <summary>
	/// 召唤。
	/// </summary>
	protected void OnSummon(WinSummonCommandRes _turn, WinCtrl mTurnCtrl)
	{
		CombatStage.Instance.StartCoroutine(SummonActionIng(_turn, mTurnCtrl));
	}

	private IEnumerator SummonActionIng(WinSummonCommandRes _turn, WinCtrl mTurnCtrl)
	{
		//登场秀
		bool finishStory = false;
		CombatStage.Instance.combatStoryCtrl.ShowAttackStory(mTurnCtrl, () => { finishStory = true; });
		while (!finishStory)
			yield return null;

		//After Story
		
		switch(_turn.result)
		{
		case WinSummonCommandResult.success:
			if(_turn.partner != null)
			{
				// If the summoned player cannot be created, the error is logged and the command
				// ends without the final one-second wait.
				var summonp = CombatStage.Instance.CreateWinPlayer(_turn.ownerid, _turn.partner);
				if(summonp == null)
				{
					Debuger.LogError("Can not Find The Summon WinPlaye by Id = " + _turn.partner.playerid);
					OnEndCommand(mTurnCtrl);
					yield break;
				}

				//召唤了巨仙 刷赋值
				CombatPartnerInfo cpinfo = CombatStage.Instance.combatSelfInfo.FindCombatPartnerInfo(_turn.partner.playerid);
				if(cpinfo != null)
				{
					cpinfo.hassummon = true;
				}

				// Set when the grow-in animation of the new partner completes; the coroutine waits
				// on it.
				bool isover = false;
				System.Action callback = () =>
				{
					// Swaps the partner, shows a pooled effect and scales the new combat
					// controller from zero to one over that effect's duration.
					CombatStage.Instance.ChangeCombatPartner(mTurnCtrl, summonp);
					
					ParticleCtrl p = ParticleCtrlPool.Instance.ShowEffect(2, mTurnCtrl.nowCombatCtrl);
					
					//召唤动作
					CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, a=>{
						if(mTurnCtrl.nowCombatCtrl.trans != null)
						mTurnCtrl.nowCombatCtrl.trans.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, a/p.duration);
					}, a=>{isover = true;}, p.duration);
				};

				//休闲妖主召回妖仙的星光
				if(mTurnCtrl.nowCombatCtrl != null)
				{
					ParticleCtrl dp = ParticleCtrlPool.Instance.ShowEffect(3, mTurnCtrl.nowCombatCtrl);
					
					//召唤动作
					CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, a=>{
						if(mTurnCtrl.nowCombatCtrl.trans != null)
						mTurnCtrl.nowCombatCtrl.trans.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, a/dp.duration);
					}, 
					a=>{CombatStage.Instance.OnGetBackPartner(mTurnCtrl.nowCombatCtrl);}, 
					dp.duration);
					
					yield return new WaitForSeconds(dp.duration);
					callback();
				}
				else
				{
					callback();
				}

				while(!isover)
					yield return null;
				
			}
			
			break;
		case WinSummonCommandResult.hunshui:
			//昏睡的时候
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinSummonCommandResult.shihua:
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinSummonCommandResult.swoon:
			//眩晕的消息
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinSummonCommandResult.die:
			//这个召唤目标不存在\已经死亡
			break;
		}

		// Every summon result, including a failure, waits one second before the command ends.
		yield return new WaitForSeconds(1.0f);
		OnEndCommand(mTurnCtrl);
		
	}

	/// <summary>
	/// 防御。
	/// </summary>
	protected void OnDefense(WinDefenseCommandRes _turn, WinCtrl mTurnCtrl)
	{
		CombatStage.Instance.StartCoroutine(DefenseActionIng(_turn, mTurnCtrl));
		
	}

	private IEnumerator DefenseActionIng(WinDefenseCommandRes _turn, WinCtrl mTurnCtrl)
	{
		//登场秀
		bool finishStory = false;
		CombatStage.Instance.combatStoryCtrl.ShowAttackStory(mTurnCtrl, () => { finishStory = true; });
		while (!finishStory)
			yield return null;
		
		//After Story
		switch(_turn.result)
		{
		case WinDefenseCommandResult.success:
			// Only a successful defense marks the player as defending; the other results change
			// nothing.
			mTurnCtrl.winPlayer.isDefense = true;
			break;
		case WinDefenseCommandResult.hunshui:
			//昏睡的时候
			break;
		case WinDefenseCommandResult.shihua:
			break;
		case WinDefenseCommandResult.swoon:
			//眩晕的消息
			break;
		case WinDefenseCommandResult.die:
			//已经死亡
			break;
		}
		
		yield return new WaitForSeconds(0.1f);
		OnEndCommand(mTurnCtrl);
		
	}
	
	/// <summary>
	/// 逃跑。
	/// </summary>
	protected void OnEscape(WinEscapeCommandRes _turn, WinCtrl mTurnCtrl)
	{
		CombatStage.Instance.StartCoroutine(EscapeActionIng(_turn, mTurnCtrl));
		
	}

	private IEnumerator EscapeActionIng(WinEscapeCommandRes _turn, WinCtrl mTurnCtrl)
	{
		//登场秀
		bool finishStory = false;
		CombatStage.Instance.combatStoryCtrl.ShowAttackStory(mTurnCtrl, () => { finishStory = true; });
		while (!finishStory)
			yield return null;
		
		//After Story
		switch(_turn.result)
		{
		case WinEscapeCommandResult.success:
			// Success and failure wait waveWaitTime for their animation; the other results wait
			// only the final half second.
			CombatStage.Instance.EscapeAwayCombat(mTurnCtrl);
			yield return new WaitForSeconds(CombatStage.waveWaitTime);
			break;
		case WinEscapeCommandResult.fail:
			mTurnCtrl.EscapeAwayFail();
			yield return new WaitForSeconds(CombatStage.waveWaitTime);
			break;
		case WinEscapeCommandResult.shihua:
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinEscapeCommandResult.hunshui:
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinEscapeCommandResult.swoon:
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinEscapeCommandResult.die:
			//已经死亡
			break;
		}
		
		yield return new WaitForSeconds(0.5f);
		OnEndCommand(mTurnCtrl);
		
	}

	/// <summary>
	/// 换位。
	/// </summary>
	protected void OnSwap(WinSwapCommandRes _turn, WinCtrl mTurnCtrl)
	{
		CombatStage.Instance.StartCoroutine(OnSwapActionIng(_turn, mTurnCtrl));
		
	}
	
	private IEnumerator OnSwapActionIng(WinSwapCommandRes _turn, WinCtrl mTurnCtrl)
	{
		//登场秀
		bool finishStory = false;
		CombatStage.Instance.combatStoryCtrl.ShowAttackStory(mTurnCtrl, () => { finishStory = true; });
		while (!finishStory)
			yield return null;
		
		//After Story
		//还未判断是否死亡
		switch(_turn.result)
		{
		// Unlike the other handlers, these notices are shown without checking the controller's
		// owner.
		case WinSwapCommandResult.success:
			CombatStage.Instance.OnSwapPos(mTurnCtrl);
			break;
		case WinSwapCommandResult.hunshui:
			//昏睡的时候
			GameNotice.ShowNotice(193);
			break;
		case WinSwapCommandResult.shihua:
			GameNotice.ShowNotice(193);
			break;
		case WinSwapCommandResult.swoon:
			GameNotice.ShowNotice(193);
			break;
		case WinSwapCommandResult.die:
			//已经死亡
			break;
		}
		
		yield return new WaitForSeconds(1.0f);
		OnEndCommand(mTurnCtrl);
		
	}

	/// <summary>
	/// 抓宠的行动
	/// </summary>
	/// <param name="_turn">抓宠指令.</param>
	/// <param name="mTurnCtrl">抓宠的目标.</param>
	protected void OnGrabPet(WinGrabPetCommandRes _turn, WinCtrl mTurnCtrl)
	{
		CombatStage.Instance.StartCoroutine(OnGrapPetIng(_turn, mTurnCtrl));	
	}

	private IEnumerator OnGrapPetIng(WinGrabPetCommandRes _turn, WinCtrl mTurnCtrl)
	{
		//登场秀
		bool finishStory = false;
		CombatStage.Instance.combatStoryCtrl.ShowAttackStory(mTurnCtrl, () => { finishStory = true; });
		while (!finishStory)
			yield return null;
		
		//After Story
		//还未判断是否死亡
		switch(_turn.result)
		{
		case WinGrabPetCommandResult.success:
			// On success the grabbed target is looked up by id. The notice is shown only if the
			// target is found, but the wait happens either way.
			WinCtrl grabwc = CombatStage.Instance.FindWinCtrl(_turn.targetid);
			if(grabwc != null)
			{
                CombatStage.Instance.GropPetSuccess(grabwc);
				GameNotice.ShowNotice(277, null, null, null, grabwc.info.name);
			}
			yield return new WaitForSeconds(CombatStage.waveWaitTime);
			break;
		case WinGrabPetCommandResult.fail:
			GameNotice.ShowNotice(278, null, null, null);
			yield return new WaitForSeconds(CombatStage.waveWaitTime);
			break;
		case WinGrabPetCommandResult.shihua:
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinGrabPetCommandResult.hunshui:
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinGrabPetCommandResult.swoon:
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinGrabPetCommandResult.petenough:
			//精灵背包不足1010258
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(304);
			}
			break;
		case WinGrabPetCommandResult.die:
			//已经死亡
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(194);
			}
			break;
		}

		// No final delay here; the command ends as soon as the notice logic runs.
		OnEndCommand(mTurnCtrl);
	}

	/// <summary>
	/// 使用战斗道具。
	/// </summary>
	protected void OnUseItem(WinItemCommandRes _turn, WinCtrl mTurnCtrl)
	{
		// Runs synchronously, so OnEndCommand is called from within GoOn's call stack.
		switch(_turn.result)
		{
		case WinItemCommandResult.success:
			CombatStage.Instance.OnUseItem(mTurnCtrl, _turn.itemid);
			
			break;
		case WinItemCommandResult.hunshui:
			//昏睡的时候
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinItemCommandResult.shihua:
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinItemCommandResult.swoon:
			//眩晕的消息
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinItemCommandResult.die:
			//已经死亡
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				GameNotice.ShowNotice(193);
			}
			break;
		case WinItemCommandResult.noitem:
			//显示当前道具无法使用
			if(mTurnCtrl.winPlayer.ownerid == MyTeamInfo.Instance.id)
			{
				// The notice is shown only if the item id resolves to item info.
				var iteminfo = ItemInfo.NewItemInfo(_turn.itemid);
				if(iteminfo != null)
				{
					GameNotice.ShowNotice(684, null, null, null, iteminfo.name);
				}
			}
			break;
		}

		OnEndCommand(mTurnCtrl);
	}

	protected void OnEndCommand(WinCtrl winCtrl)
	{
		if(mTurnCtrlList.Count > 0)
		{
			// A warning is logged when the controller is not in a non-empty list, for example when
			// null is passed for a command with no controller.
			if(mTurnCtrlList.Remove(winCtrl) == false)
			{
				Debuger.LogWarning("fightingList RemoveFailed");
			}
		}

		// A command that GoOn starts here and that ends at once raises actionTurnFinish itself, so
		// it is raised here only when the queue was already empty.
		bool lastCommand = mQuTurn.Count <= 0;
		// GoOn runs only when no controller is still playing, so when the first of two chained
		// skills finishes it does not start the next command.
		if(mTurnCtrlList.Count == 0)
		{
			GoOn();
		}

		// actionTurnFinish fires only when both the queue and the active list are empty, after
		// the last command ends.
		if(lastCommand && mQuTurn.Count <= 0 && mTurnCtrlList.Count <= 0 && actionTurnFinish != null)
		{
			actionTurnFinish(mTurnCount);
		}

        // Runs after every command, whether or not the turn has finished.
        CombatStage.Instance.TriggerCopyChapterDataChange();
	}

	public void OnUpdate()
	{

	}

	protected void GoOn()
	{
		// With an empty queue nothing starts; turn completion is decided in OnEndCommand.
		if(mQuTurn.Count == 0)
		{
			//没有了 行动
			return;
		}

		WinCommandRes cmd = mQuTurn.Dequeue();

		// Commands with playerid 0 have no controller. Skill commands apply their damages
		// directly; the others just end. Both paths call OnEndCommand, which calls GoOn, so
		// consecutive such commands are processed in one call stack.
		if(cmd.playerid == 0)
		{
			switch(cmd.commandType)
			{
				//构造反击 每个反击都会返回结果，循环重复调用 OnProduceBuffDamage
			case WinCommandType.skill:
				OnProduceBuffDamage(cmd as WinSkillCommandRes, null);
				break;
			default:
				OnEndCommand(null);
				break;
			}
			return;
		}

		//如果当前巨仙死亡，那么也可以否定了。 应该处理
		var ctrl = CombatStage.Instance.FindWinCtrl(cmd.playerid);
		//通过这个方式来避免其死亡，，，
		if(ctrl == null)
		{
			//继续执行
			OnEndCommand(null);
			//这里直接 返回调用者了，，，
			return;
		}

		// Added before dispatch so that OnEndCommand, which synchronous handlers may call right
		// away, can remove it.
		mTurnCtrlList.Add(ctrl);

		switch(cmd.commandType)
		{
		case WinCommandType.defense:
			OnDefense(cmd as WinDefenseCommandRes, ctrl);
			break;
		case WinCommandType.escape:
			OnEscape(cmd as WinEscapeCommandRes, ctrl);
			break;
		case WinCommandType.skill:
		{
			WinSkillCommandRes _curCmd = cmd as WinSkillCommandRes;

			OnUseSkill(_curCmd, ctrl);

			// Checked after OnUseSkill has started; if it started, the next skill command is
			// dequeued and runs alongside this one.
			if(CanTriggerContinueAttack(_curCmd))
			{
				GoOn();
			}
		}	
			break;
		case WinCommandType.summon:
			OnSummon(cmd as WinSummonCommandRes, ctrl);
			break;

		case WinCommandType.item://道具战斗特殊操作
			OnUseItem(cmd as WinItemCommandRes, ctrl);
			break;
		case WinCommandType.swap:
			OnSwap(cmd as WinSwapCommandRes, ctrl);
			break;
		case WinCommandType.grabpet:
			OnGrabPet(cmd as WinGrabPetCommandRes, ctrl);
			break;
		default:
			OnEndCommand(ctrl);
			break;
		}
	}

	/// <summary>
	/// 连续魔针攻击
	/// </summary>
	protected bool CanTriggerContinueAttack(WinSkillCommandRes _curCmd)
	{
		// Chaining needs both the current and the next command to allow it, exactly one active
		// controller, and the next queued command to be a skill.
		if(!_curCmd.CanTriggerContinueAttack())
		{
			return false;
		}

		if(mQuTurn.Count <= 0 || mTurnCtrlList.Count >= 2 || mTurnCtrlList.Count <= 0)
			return false;

		WinCommandRes tmpCmd = mQuTurn.Peek();
		
		if(tmpCmd.commandType != WinCommandType.skill)
			return false;

		WinSkillCommandRes tmpSkillCmd = (WinSkillCommandRes)tmpCmd;


		if(!tmpSkillCmd.CanTriggerContinueAttack())
		{
			return false;
		}

		WinDamage fristDamage = _curCmd.GetTriggerContinueDamage();
		WinDamage secondDamage = tmpSkillCmd.GetTriggerContinueDamage();

		// Both commands need a triggering damage entry, and the two entries must hit different
		// targets.
		if (fristDamage == null || secondDamage == null || fristDamage.targetid == secondDamage.targetid)
			return false;

		// The single active controller is the current attacker; the next attacker must be a
		// different controller that still exists.
		WinCtrl curAttackCtrl = mTurnCtrlList[0];
		WinCtrl nextAttackCtrl = CombatStage.Instance.FindWinCtrl(tmpCmd.playerid);
		
		if(curAttackCtrl == nextAttackCtrl || nextAttackCtrl == null)
			return false;
		
		// Neither attacker may be the other's target.
		if(secondDamage.targetid == curAttackCtrl.winPlayer.id || fristDamage.targetid == nextAttackCtrl.winPlayer.id)
			return false;
		
		//需要相同阵营
		if(curAttackCtrl.winPlayer.camp != nextAttackCtrl.winPlayer.camp)
			return false;

		// Example: two same-camp attackers hitting two different enemies, with neither hitting the
		// other attacker, pass every check.
		return true;
	}

	//进入新的 地图清空对象
	public void Clear()
	{

	}
}
