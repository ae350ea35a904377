/// <summary>
/// One line of a story dialog: who speaks (talkinfo; null for nodes without a speaker), what
/// (lanStr), on which side, its kind (StoryNodeType) with its parameter, and how long it stays
/// before it goes on by itself (time, seconds; 0 = on click only).
/// </summary>
public class StoryTalkNode
{
    public WinInfo talkinfo;
    public string lanStr = string.Empty;
    public bool isRight;
    public StoryNodeType type;
    public string param = string.Empty;
    public float time;

    /// <summary>
    /// A node of a StoryData row. Its npcid names the speaker: "0" (or empty) is the player's own
    /// master, another value an NPC config id; "-1" means no speaker.
    /// </summary>
    public static StoryTalkNode NewStoryTalkNode(StoryData _data)
    {
        StoryTalkNode node = new StoryTalkNode();
        node.lanStr = LanguageManager.Instance.GetLanguage(_data.infoLid);
        node.isRight = _data.right > 0;
        node.type = (StoryNodeType)_data.type;
        node.param = _data.param;
        node.time = _data.time;

        int npcid = 0;
        if (!string.IsNullOrEmpty(_data.npcid))
            int.TryParse(_data.npcid, out npcid);
        if (npcid == 0)
            node.talkinfo = MyTeamInfo.Instance.masterPartner;
        else if (npcid > 0)
            node.talkinfo = NpcInfo.NewNPCInfo(npcid);
        return node;
    }
}
