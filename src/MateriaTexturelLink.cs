using System;

/// <summary>
/// One texture of a MaterialLink: the material property it goes into (e.g. "_MainTex") and the
/// asset bundle entry that holds it.
/// </summary>
[Serializable]
public class MateriaTexturelLink
{
    public string matProperty;
    public DataLink linkData;
}
