/*
 * Serializable time-scale event settings: trigger time, scale size and scale time.
 */
using System;

[Serializable]
public class TimeScaleParam
{
    public float triggelTime;//20131220 触发时间
    public float scaleSize;
    public float scaleTime;
}
