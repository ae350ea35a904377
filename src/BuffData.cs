/*
 * Serializable buff record with no logic. Strings such as scriptType and attributeName are kept as
 * text, and nothing here resolves them.
 */
using System;

[Serializable]
public class BuffData
{
    public int id;
    public string scriptType;
    public int buffTriggerType;
    public int buffEffectType;
    public int onAtStart;
    public string attributeName;
    public string kangAttributeName;

    public int effectid;
    public string materialEffect;

    public int comaFlag;

    public int stopAni;

    public string pngAdd;
    public string pngRemove;

    public int nameLid;
    public int desLid;
    public string icon;
}
