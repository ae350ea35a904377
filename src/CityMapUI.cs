/*
 * Marks one NPC on the city map. SetNpcInfo places its panel one above the given depth and sets
 * the icon. A click is held back while gathering or hang-up is active: a notice is shown instead,
 * and confirming it stops that activity. Otherwise the click forwards the NPC to actionClickNpc.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CityMapUI : MonoBehaviour
{
    public Action<NpcInfo> actionClickNpc;
    public UISprite mSprIcon;
    public UIPanel mPanel;

    protected NpcInfo mNpc;

    private void Awake()
    {
    }

    public void SetNpcInfo(NpcInfo _npc,int depth)
    {
        // Sitting one above the passed window depth draws the marker over the map.
        mPanel.depth = depth + 1;
        mNpc = _npc;
        mSprIcon.SetAtlasAndSpriteName(mNpc.mapShowAtlas, mNpc.mapShowIcon);
    }

    public void OnClickNpcInfo()
    {
        if (MyTeamInfo.Instance.isCaiJi)
        {
            // Returning here means the NPC click is dropped. After confirming the notice, the
            // player has to click the marker again.
            GameNotice.ShowNotice(160, (a) =>
            {
                MsgManager.Instance.SendLiveSkillCaijiReq();
                UIManager.Instance.CloseWindow<LiveSkillWindow>();
            });
            return;
        }

        if (MyTeamInfo.Instance.isHangUp)
        {
            GameNotice.ShowNotice(503, (a) =>
            {
                  MsgManager.Instance.SendHangBeginReq(0, false);
                UIManager.Instance.CloseWindow<HangUpWindow>();
            });
            return;
        }
        if (actionClickNpc != null)
            actionClickNpc(mNpc);
    }
}
