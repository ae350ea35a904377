/*
 * Serializable row pairing day and week counts with their award ids.
 */
using System;
[Serializable]
public class TaskAwardData
{
    public int id;
    public int dayNum;
    public int dayAwardID;
    public int weekNum;
    public int weekAwardID;
}
