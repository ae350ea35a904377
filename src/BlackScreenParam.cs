/*
 * Serializable data holder pairing a trigger time with a black duration.
 */
using System;

[Serializable]
public class BlackScreenParam
{
    public float triggelTime;//20131220 触发时间
    public float blackTime;
}
