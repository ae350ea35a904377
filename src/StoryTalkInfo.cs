using System;
using System.Collections.Generic;

/// <summary>
/// A story dialog for NpcTalkWindow: the lines of a StoryData chain (from beginStoryid along
/// nextid until 0) or the next line of an NPC's talk, the NPC spoken to, the callback run after
/// the last line, and how it is played (full screen, going on by itself, shown to the whole
/// team step by step).
/// </summary>
public class StoryTalkInfo
{
    /// <summary>
    /// Guard against a StoryData chain that loops.
    /// </summary>
    private const int maxTalkCount = 200;

    public List<StoryTalkNode> talkList = new List<StoryTalkNode>();
    public int beginStoryid;
    public NpcInfo npcInfo;
    public Action<NpcInfo> actionOpCallBack;
    public bool needFullScreen;
    public bool isAotoNext;
    public bool needSync;

    public int talkCount
    {
        get { return talkList.Count; }
    }

    /// <summary>
    /// The story chain starting at _storyid; null when the story does not exist.
    /// </summary>
    public static StoryTalkInfo NewTaskTalkInfo(TaskInfo _taskinfo, int _storyid, bool _fullScreen, Action<NpcInfo> _callback)
    {
        StoryTalkInfo info = new StoryTalkInfo();
        info.beginStoryid = _storyid;
        info.needFullScreen = _fullScreen;
        info.actionOpCallBack = _callback;

        int id = _storyid;
        while (id > 0 && info.talkList.Count < maxTalkCount)
        {
            StoryData data = LoaderManager.Instance.GetConfigData<StoryData>(id);
            if (data == null)
            {
                Debuger.LogError("can not find the StoryData id = " + id);
                break;
            }
            info.talkList.Add(StoryTalkNode.NewStoryTalkNode(data));
            id = data.nextid;
        }
        if (info.talkList.Count == 0)
            return null;
        return info;
    }

    /// <summary>
    /// The NPC says its next line; null when it has none.
    /// </summary>
    public static StoryTalkInfo NewNpcTalk(NpcInfo _npc, Action<NpcInfo> _callback)
    {
        int lanid = _npc.nowTlakID;
        if (lanid == 0)
            return null;
        StoryTalkInfo info = new StoryTalkInfo();
        info.npcInfo = _npc;
        info.actionOpCallBack = _callback;

        StoryTalkNode node = new StoryTalkNode();
        node.talkinfo = _npc;
        node.lanStr = LanguageManager.Instance.GetLanguage(lanid);
        node.type = StoryNodeType.normal;
        info.talkList.Add(node);
        return info;
    }
}
