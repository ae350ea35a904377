/*
 * Serializable story row; npcid and param are strings, the rest integers.
 */
using System;
[Serializable]
public class StoryData
{
    public int id;
    public int infoLid;
    public string npcid;
    public int right;
    public int nextid;
    public int time;
    public int type;
    public string param;
}
