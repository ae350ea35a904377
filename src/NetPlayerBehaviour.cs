/*
 * Creates and runs the scene object for another networked player's team. The factory takes one of
 * two paths. With AI info, it uses the AI position and attaches a TownPlayerAi that OnUpdate ticks
 * every frame. Without it, the player is placed beside its team head and snapped to the navmesh.
 * Visibility needs both the camera check and a slot from dynamicShowCtrl. Visible players are
 * counted in MainGame.curVisiblePlayer, and mCounted keeps each increment paired with one
 * decrement, including on destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class NetPlayerBehaviour : PlayerBehaviour
{
    /// <summary>
    /// Set only by SetAi, so it stays null for players created without AI info, and OnUpdate then
    /// skips the AI tick.
    /// </summary>
    TownPlayerAi mAi;
    /// <summary>
    /// True while this player is included in MainGame.Instance.curVisiblePlayer; OnDestroy reads it
    /// so it subtracts only a count that was actually added.
    /// </summary>
    bool mCounted;
    public static NetPlayerBehaviour NewNetPlayerBehaviour(TeamInfo _team, Transform _fartrans, TownAiInfo _ai)
    {
        GameObject go = new GameObject("netplayer" + _team.id);

        Utils.SetTransParent(go, _fartrans);

        NetPlayerBehaviour player = go.AddComponent<NetPlayerBehaviour>();

        //存在AI队伍
        if (_ai != null)
        {
            player.SetTeamInfo(_team, _ai.position);
            player.SetAi(_ai);
        }
        else
        {
            // getInitPos may swap team.position for a spot beside the team head; the result is
            // then snapped onto the navmesh.
            Vector3 initpos = getInitPos(_team, _team.position);
            initpos = Utils.GetPositionOnNavMesh(initpos);
            player.SetTeamInfo(_team, initpos);
        }

        return player;
    }
    private static Vector3 getInitPos(TeamInfo _teaminfo, Vector3 _pos)
    {
        Vector3 initpos = _pos;
        // Only a team member who is neither head nor leaving is moved. Heads, solo players,
        // leavers, and members whose team list is null or has no head keep _pos.
        if (_teaminfo.hasTeam && !_teaminfo.isTeamHead && !_teaminfo.isLeaveTeam)
        {
            List<TeamInfo> list = NetPlayerManager.Instance.GetTeamList(_teaminfo.teamid);
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].isTeamHead)
                    {
                        // Both x and z get 0.05–0.2 added so members do not stand exactly on the
                        // head. For example, head (10,0,5) with 0.1 and 0.15 gives (10.1,0,5.15).
                        float addx = UnityEngine.Random.Range(0.05f, 0.2f);
                        float addz = UnityEngine.Random.Range(0.05f, 0.2f);
                        initpos = list[i].position + new Vector3(addx, 0, addz);
                        break;
                    }
                }
            }
        }
        return initpos;
    }

    protected void SetAi(TownAiInfo _ai)
    {
        mAi = new TownPlayerAi(_ai, this);
    }
    protected override void OnInit()
    {
        base.OnInit();

        mTrans.rotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        mTeamInfo.position = position;//将属性的位置更新到本地

        // Lowers the count only when this character is still counted as visible, so a character
        // already counted out by OnNotVisible is not counted out twice.
        MainGame.Instance.dynamicShowCtrl.RemoveBehav(BehavType.netplayer, teaminfo.id);
        if (mCounted)
        {
            mCounted = false;
            --MainGame.Instance.curVisiblePlayer;
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (mAi != null)
            mAi.OnStateUpdate();
    }
    public bool isRobot
    {
        // A negative id marks a robot; zero and positive ids count as real players.
        get { return mTeamInfo.id < 0; }
    }
    #region visible

    protected override bool VisibleCondition()
    {
        if (teaminfo == null)
            return false;

        bool viewerflag = CheckView();

        //再次判断玩家是否可见(队员超过目标显示数量)
        if (viewerflag)
        {
            // Registers with dynamicShowCtrl on every check while in view, and leaves it while out
            // of view. IsShow then says whether this player falls within the allowed display
            // count; if not, it stays hidden even though it is in view.
            MainGame.Instance.dynamicShowCtrl.AddBehav(BehavType.netplayer,teaminfo.id);

            if (!MainGame.Instance.dynamicShowCtrl.IsShow(BehavType.netplayer,teaminfo.id))
                return false;
        }
        else
            MainGame.Instance.dynamicShowCtrl.RemoveBehav(BehavType.netplayer, teaminfo.id);


        // Being in camera view is not enough: the base condition must also hold.
        return viewerflag && base.VisibleCondition();
    }
    protected override void OnVisible()
    {
        base.OnVisible();

        // Paired with the decrement in OnNotVisible and the guarded one in OnDestroy, so the
        // global count tracks only players currently shown.
        ++MainGame.Instance.curVisiblePlayer;
        mCounted = true;
    }

    protected override void OnNotVisible()
    {
        base.OnNotVisible();

        --MainGame.Instance.curVisiblePlayer;
        mCounted = false;
    }

    #endregion
}
