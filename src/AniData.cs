/*
 * Serializable record pairing an int id with a name string and one int.
 */
using System;

[Serializable]
public class AniData
{
    public int id;
    public String aniName;
    public int damageEffect;
}
