/*
 * Serializable weapon row; id and normalskillID are its only integers, while every model path,
 * position, animation id and strengthenEffect is a string.
 */
using System;
[Serializable]
public class WeaponData
{
    public int id;
    public string modelPath;
    public string pos;
    public string helpPath;
    public string helpPos;
    public string attackAniID;
    public string magicAttackAniID;
    public string walkAniID;
    public string runAniID;
    public string standAniID;
    public string standNormalAniID;
    public string defendAniID;
    public int normalskillID;
    public string strengthenEffect;
}
