/*
 * Declares two enums: attribute page modes, and one multi-team type whose single value is fixed at
 * 3.
 */
using UnityEngine;
using DraviLix;

public enum AttributePageType
{
    normal,
    addPoint,
}


public enum multiTeamType
{
    falan_circle = 3,
}
