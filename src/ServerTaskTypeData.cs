using System;
using System.Collections.Generic;

/// <summary>
/// The turn counters of one task type, for TaskManager.UpdateTaskTypeData.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerTaskTypeData
{
    public int curturn;
    public int sumturn;
    public int type;
}
