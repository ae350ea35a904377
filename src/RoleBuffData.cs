/*
 * Serializable role buff row; icon and atlas are strings, the rest integers.
 */
using System;
[Serializable]
public class RoleBuffData
{
    public int id;
    public int name;
    public int noteId;
    public int numberId;
    public string icon;
    public string atlas;
}
