/*
 * Bundles an item with a skill so the two travel together as one value.
 */
using UnityEngine;
using DraviLix;

public struct ItemSkillOpData
{
    public ItemInfo iteminfo;
    public SkillInfo skillinfo;
    public ItemSkillOpData(ItemInfo _item, SkillInfo _skill)
    {
        iteminfo = _item;
        skillinfo = _skill;
    }
}
