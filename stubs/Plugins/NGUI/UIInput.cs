// Stands in for NGUI's UIInput, with this game's chat helpers AddInput/GetJson/ClearData; no keyboard, the host sets value.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }
    public enum OnReturnKey { Default, Submit, NewLine }

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public OnReturnKey onReturnKey = OnReturnKey.Default;
    public Validation validation = Validation.None;
    public int characterLimit = 0;
    public string savedAs;
    public bool hideInput = false;
    public Color activeTextColor = Color.white;

    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [HideInInspector] [SerializeField] protected string mValue = "";

    [System.NonSerialized] protected string mDefaultText = "";
    [System.NonSerialized] protected Color mDefaultColor = Color.white;
    [System.NonSerialized] protected bool mDoInit = true;

    /// A link the game inserted (an item, a face, a task...): shown in the text as `shown`,
    /// sent as { key: value }.
    class InputLink
    {
        public string key;
        public string value;
        public string shown;
    }

    List<InputLink> mLinks = new List<InputLink>();

    public string defaultText
    {
        get { if (mDoInit) Init(); return mDefaultText; }
        set { if (mDoInit) Init(); mDefaultText = value; UpdateLabel(); }
    }

    /// The typed text. Setting it cuts it to characterLimit (when set), as NGUI's validation does,
    /// and runs onChange when it changes.
    public string value
    {
        get { if (mDoInit) Init(); return mValue; }
        set
        {
            if (mDoInit) Init();
            if (value == null) value = "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue != value)
            {
                mValue = value;
                UpdateLabel();
                ExecuteOnChange();
            }
        }
    }

    public bool isSelected { get { return selection == this; } set { selection = value ? this : (selection == this ? null : selection); } }

    protected void Init()
    {
        if (mDoInit && label != null)
        {
            mDoInit = false;
            mDefaultText = label.text;
            mDefaultColor = label.color;
            label.supportEncoding = false;
            UpdateLabel();
        }
    }

    protected virtual void Start() { if (mDoInit) Init(); }

    public void UpdateLabel()
    {
        if (label == null) return;
        if (mDoInit) Init();
        if (string.IsNullOrEmpty(mValue))
        {
            label.text = mDefaultText;
            label.color = mDefaultColor;
        }
        else
        {
            label.text = (inputType == InputType.Password) ? new string('*', mValue.Length) : mValue;
            label.color = activeTextColor;
        }
    }

    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    /// NGUI's submit: runs onSubmit with current set to this input.
    public void Submit()
    {
        if (current == null && EventDelegate.IsValid(onSubmit))
        {
            current = this;
            try { EventDelegate.Execute(onSubmit); }
            finally { current = null; }
        }
    }

    public void RemoveFocus() { if (selection == this) selection = null; }

    /// The game's call from the emoji/link picker. "Text" appends plain text; any other key
    /// appends a link shown as [name] (or [value] when the name is empty).
    public void AddInput(string key, string name, string linkValue)
    {
        if (key == "Text")
        {
            value = this.value + linkValue;
            return;
        }
        InputLink link = new InputLink();
        link.key = key;
        link.value = linkValue ?? "";
        link.shown = "[" + (string.IsNullOrEmpty(name) ? link.value : name) + "]";
        mLinks.Add(link);
        value = this.value + link.shown;
    }

    /// The game's call: empties the text and forgets the links.
    public void ClearData()
    {
        mLinks.Clear();
        value = "";
    }

    /// The game's call: the message as the chat sends it, a JSON array of one-key objects in
    /// order, e.g. [{"Text":"hi "},{"Item":"1,100,5,2"}]. Links whose shown text the user has
    /// deleted are left out. False (and "") when there is nothing but blanks to send.
    public bool GetJson(out string json)
    {
        json = string.Empty;
        string text = this.value ?? "";
        List<KeyValuePair<string, string>> parts = new List<KeyValuePair<string, string>>();
        bool hasContent = false;
        int pos = 0;
        for (int i = 0; i < mLinks.Count; ++i)
        {
            InputLink link = mLinks[i];
            int at = text.IndexOf(link.shown, pos, System.StringComparison.Ordinal);
            if (at < 0) continue;
            if (at > pos)
            {
                string t = text.Substring(pos, at - pos);
                parts.Add(new KeyValuePair<string, string>("Text", t));
                if (t.Trim().Length > 0) hasContent = true;
            }
            parts.Add(new KeyValuePair<string, string>(link.key, link.value));
            hasContent = true;
            pos = at + link.shown.Length;
        }
        if (pos < text.Length)
        {
            string t = text.Substring(pos);
            parts.Add(new KeyValuePair<string, string>("Text", t));
            if (t.Trim().Length > 0) hasContent = true;
        }
        if (!hasContent) return false;
        StringBuilder sb = new StringBuilder();
        sb.Append('[');
        for (int i = 0; i < parts.Count; ++i)
        {
            if (i > 0) sb.Append(',');
            sb.Append('{');
            AppendJsonString(sb, parts[i].Key);
            sb.Append(':');
            AppendJsonString(sb, parts[i].Value);
            sb.Append('}');
        }
        sb.Append(']');
        json = sb.ToString();
        return true;
    }

    static void AppendJsonString(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }
}
