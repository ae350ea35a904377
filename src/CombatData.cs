/*
 * Serializable record whose mob list is null on a fresh instance until it is filled.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class CombatData
{
    public int id;
    public List<String> mob;
    public String combatstoryid;
}
