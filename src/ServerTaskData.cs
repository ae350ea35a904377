using System;
using System.Collections.Generic;

/// <summary>
/// One accepted task as the server sends it, for TaskManager.AddTask.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerTaskData
{
    public long id;
    public int configid;
    public int count;
    public int createparam;
    public long createtime;
}
