using UnityEngine;

/// <summary>
/// 简单选择信息
/// </summary>
public class SimpleSelectInfo
{
    /// <summary>
    /// 选择显示名称
    /// </summary>
    public string name;

    /// <summary>
    /// 传递过来的参数
    /// </summary>
    public object param;

    /// <summary>
    /// 选择完是否关闭窗口
    /// </summary>
    public bool select;

   
    /// <summary>
    /// 红点类型
    /// </summary>
    public SimpleSelectInfoType type;

    /// <summary>
    /// 是否显示红点
    /// </summary>
    public bool point;

    /// <summary>
    /// select and point start false and are set by the caller afterwards.
    /// </summary>
    public SimpleSelectInfo(string _name,object _param, SimpleSelectInfoType _type = SimpleSelectInfoType.all)
    {
        name = _name;
        param = _param;
        type = _type;
    }
}
