/*
 * Describes pieces of rich content (text, static sprites and animated sprite sheets) as plain data
 * with an optional parameter and click and long-press callbacks. Each subclass hides its
 * constructor and recycles instances through its own static list: Create takes the oldest pooled
 * instance or allocates one, SetValue overwrites its fields and sets widgetType, and Replace hands
 * it back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WidgetElement
{
    /// <summary>
    /// One of labelElement, spriteElement or gifElement, set by the subclass SetValue.
    /// </summary>
    public int widgetType;

    public object parameter;
    public Action<object> onClick;
    public Action<object> onLongPress;

    public WidgetElement(object _parameter = null, Action<object> _onClick = null)
    {
        parameter = _parameter;
        onClick = _onClick;
    }

    /// <summary>
    /// Omitted arguments become null, so each call replaces all three earlier values.
    /// </summary>
    public void SetEvent(object _parameter = null, Action<object> _onClick = null, Action<object> _onLongPress = null)
    {
        parameter = _parameter;
        onClick = _onClick;
        onLongPress = _onLongPress;
    }

    /// <summary>
    /// The base does nothing; subclasses return the instance to their pool.
    /// </summary>
    public virtual void Replace()
    {

    }

    public static readonly int labelElement = 0;
    public static readonly int spriteElement = 1;
    public static readonly int gifElement = 2;
}

public class LabelElement : WidgetElement
{
    public int fontSize;
    public string text;
    public bool bbCode;
    public Color color = Color.white;

    LabelElement() : base()
    {
    }

    static List<LabelElement> labelPool = new List<LabelElement>();

    /// <summary>
    /// Pooled instances keep their previous field values, so SetValue must follow Create.
    /// </summary>
    public static LabelElement Create()
    {
        if (labelPool.Count > 0)
        {
            LabelElement element = labelPool[0];
            labelPool.RemoveAt(0);
            return element;
        }
        return new LabelElement();
    }

    public void SetValue(string _text, int _fontSize, bool _bbCode = true, object _parameter = null, Action<object> _onClick = null, Action<object> _onLongPress = null)
    {
        SetEvent(_parameter, _onClick, _onLongPress);
        this.widgetType = labelElement;
        this.text = _text;
        this.fontSize = _fontSize;
        this.bbCode = _bbCode;
        this.color = Color.white;
    }

    /// <summary>
    /// This overload leaves fontSize untouched, so a recycled element keeps the size it had before.
    /// </summary>
    public void SetValue(string _text, bool _bbCode = true, object _parameter = null, Action<object> _onClick = null, Action<object> _onLongPress = null)
    {
        SetEvent(_parameter, _onClick, _onLongPress);
        this.widgetType = labelElement;
        this.text = _text;
        this.bbCode = _bbCode;
        this.color = Color.white;
    }

    /// <summary>
    /// The only overload that keeps a caller-chosen colour; the others reset it to white.
    /// </summary>
    public void SetValue(string _text, int _fontSize, Color _color, bool _bbCode = true, object _parameter = null, Action<object> _onClick = null, Action<object> _onLongPress = null)
    {
        SetEvent(_parameter, _onClick, _onLongPress);
        this.widgetType = labelElement;
        this.text = _text;
        this.fontSize = _fontSize;
        this.color = _color;
        this.bbCode = _bbCode;
    }

    /// <summary>
    /// The pool does not check for duplicates: calling this twice for one instance lets two Create
    /// calls return the same object.
    /// </summary>
    public override void Replace()
    {
        labelPool.Add(this);
    }

}

public class GifElement : WidgetElement
{
    public int width;
    public int height;
    public int horCount;
    public int verCount;
    public string spriteName;
    public float time;
    public WrapMode wrapMode;

    GifElement() : base()
    {
    }

    static List<GifElement> gifPool = new List<GifElement>();

    public static GifElement Create()
    {
        if (gifPool.Count > 0)
        {
            GifElement element = gifPool[0];
            gifPool.RemoveAt(0);
            return element;
        }
        return new GifElement();
    }

    /// <summary>
    /// SetEvent with no arguments clears the parameter and both callbacks, so gif elements carry no
    /// click handling. Defaults are Loop and 0.2 s per frame.
    /// </summary>
    public void SetValue(string _spriteName, int _width, int _height, int _horCount, int _verCount,WrapMode _wrapMode = WrapMode.Loop,float _time = 0.2f)
    {
        SetEvent();
        this.widgetType = gifElement;
        this.spriteName = _spriteName;
        this.horCount = _horCount;
        this.verCount = _verCount;
        this.width = _width;
        this.height = _height;
        this.time = _time;
        this.wrapMode = _wrapMode;
    }

    public override void Replace()
    {
        gifPool.Add(this);
    }
}

public class SpriteElement : WidgetElement
{
    public int width;
    public int height;
    public string spriteName;

    SpriteElement() : base()
    {
    }

    static List<SpriteElement> spritePool = new List<SpriteElement>();

    public static SpriteElement Create()
    {
        if (spritePool.Count > 0)
        {
            SpriteElement element = spritePool[0];
            spritePool.RemoveAt(0);
            return element;
        }
        return new SpriteElement();
    }

    /// <summary>
    /// Leaves width and height from any earlier use of a pooled instance.
    /// </summary>
    public void SetValue(string _spriteName, object _parameter = null, Action<object> _onClick = null)
    {
        SetEvent(_parameter, _onClick);
        this.widgetType = spriteElement;
        this.spriteName = _spriteName;
    }

    public void SetValue(string _spriteName, int _width, int _height, object _parameter = null, Action<object> _onClick = null)
    {
        SetEvent(_parameter, _onClick);
        this.widgetType = spriteElement;
        this.spriteName = _spriteName;
        this.width = _width;
        this.height = _height;
    }

    /// <summary>
    /// Returns the instance to the sprite pool for the next Create.
    /// </summary>
    public override void Replace()
    {
        spritePool.Add(this);
    }
}
