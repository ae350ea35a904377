/*
 * Serializable sort keys for the bag, numbered 0 to 10.
 */
using System;


namespace DraviLix
{
    [Serializable]
    public enum BagSortType
    {
        /// <summary>
        /// A field of this type holds 0 until assigned, so none is the default.
        /// </summary>
        none = 0,
        combatvalue = 1,
        needlevel = 2,
        quality = 3,
        configId = 4,
        other = 5,
        treasure = 6,
        pet = 7,
        combat = 8,
        makelive = 9,
        petcard = 10
    }
}
