using System;
using System.Collections.Generic;

/// <summary>
/// One owned title, for TitleManager.UpdateTitleInfo.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerTitleData
{
    public int configid;
}
