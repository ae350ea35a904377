/*
 * Serializable award preview row; award is a string, alwaysShow an integer.
 */
using System;
[Serializable]
public class SealedGroundsAwardPreviewData
{
    public int id;
    public int alwaysShow;
    public string award;
}
