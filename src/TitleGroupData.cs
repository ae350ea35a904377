/*
 * Serializable title group row holding only onlyTop besides id.
 */
using System;
[Serializable]
public class TitleGroupData
{
    public int id;
    public int onlyTop;
}
