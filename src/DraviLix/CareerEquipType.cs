namespace DraviLix
{
    /// <summary>
    /// Equipment slots in EquipType order. The slots up to pants (weapon 0 to 5) can be
    /// strengthened; those after it are the jewellery (EquipType.bracelet 6 and up, see
    /// EquipInfo.isSpecialEquip).
    /// </summary>
    public enum CareerEquipType
    {
        pants = 5,
    }
}
