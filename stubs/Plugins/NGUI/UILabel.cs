// Stands in for NGUI's UILabel and NGUIText: label state, plus text measuring by a fixed glyph model (no fonts are rendered).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
    public enum Alignment { Automatic, Left, Center, Right, Justified }

    /// The game's hook: called with every label that is created.
    public static System.Action<UILabel> createLabelNotif;

    [HideInInspector] [SerializeField] Font mTrueTypeFont;
    [HideInInspector] [SerializeField] string mText = "";
    [HideInInspector] [SerializeField] int mFontSize = 16;
    [HideInInspector] [SerializeField] FontStyle mFontStyle = FontStyle.Normal;
    [HideInInspector] [SerializeField] Alignment mAlignment = Alignment.Automatic;
    [HideInInspector] [SerializeField] bool mEncoding = true;
    [HideInInspector] [SerializeField] int mMaxLineCount = 0;
    [HideInInspector] [SerializeField] Effect mEffectStyle = Effect.None;
    [HideInInspector] [SerializeField] Color mEffectColor = Color.black;
    [HideInInspector] [SerializeField] Vector2 mEffectDistance = Vector2.one;
    [HideInInspector] [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [HideInInspector] [SerializeField] bool mApplyGradient = false;
    [HideInInspector] [SerializeField] Color mGradientTop = Color.white;
    [HideInInspector] [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [HideInInspector] [SerializeField] int mSpacingX = 0;
    [HideInInspector] [SerializeField] int mSpacingY = 0;

    Vector2 mCalculatedSize = Vector2.zero;
    List<NGUIText.Line> mLines = new List<NGUIText.Line>();
    bool mShouldBeProcessed = true;

    protected override void Awake()
    {
        base.Awake();
        if (createLabelNotif != null) createLabelNotif(this);
    }

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            if (mText == value) return;
            mText = value;
            MarkAsChanged();
        }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont; }
        set { if (mTrueTypeFont != value) { mTrueTypeFont = value; MarkAsChanged(); } }
    }

    /// <summary>
    /// Only the TrueType font is kept here. The getter never returns a bitmap font, and setting an
    /// object that is not a Font (such as a UIFont) sets trueTypeFont to null. NGUI's label instead
    /// stores a UIFont as its bitmap font.
    /// </summary>
    public Object ambigiousFont
    {
        get { return mTrueTypeFont; }
        set { trueTypeFont = value as Font; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            value = Mathf.Clamp(value, 0, 256);
            if (mFontSize != value) { mFontSize = value; MarkAsChanged(); }
        }
    }

    public FontStyle fontStyle
    {
        get { return mFontStyle; }
        set { if (mFontStyle != value) { mFontStyle = value; MarkAsChanged(); } }
    }

    public Alignment alignment
    {
        get { return mAlignment; }
        set { if (mAlignment != value) { mAlignment = value; MarkAsChanged(); } }
    }

    public bool supportEncoding
    {
        get { return mEncoding; }
        set { if (mEncoding != value) { mEncoding = value; MarkAsChanged(); } }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set { if (mMaxLineCount != value) { mMaxLineCount = Mathf.Max(value, 0); MarkAsChanged(); } }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set { if (mEffectStyle != value) { mEffectStyle = value; mChanged = true; } }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { if (mEffectColor != value) { mEffectColor = value; mChanged = true; } }
    }

    public Vector2 effectDistance
    {
        get { return mEffectDistance; }
        set { if (mEffectDistance != value) { mEffectDistance = value; mChanged = true; } }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { if (mOverflow != value) { mOverflow = value; MarkAsChanged(); } }
    }

    public bool applyGradient
    {
        get { return mApplyGradient; }
        set { if (mApplyGradient != value) { mApplyGradient = value; mChanged = true; } }
    }

    public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; mChanged = true; } }
    public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; mChanged = true; } }

    public int spacingX
    {
        get { return mSpacingX; }
        set { if (mSpacingX != value) { mSpacingX = value; MarkAsChanged(); } }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set { if (mSpacingY != value) { mSpacingY = value; MarkAsChanged(); } }
    }

    /// Size of the text as laid out in the label.
    public Vector2 printedSize
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            return mCalculatedSize;
        }
    }

    /// The text with the line breaks of the label's layout.
    public string processedText
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < mLines.Count; ++i)
            {
                if (i > 0) sb.Append('\n');
                sb.Append(mText, mLines[i].start, mLines[i].length);
            }
            return sb.ToString();
        }
    }

    public override void MarkAsChanged()
    {
        mShouldBeProcessed = true;
        base.MarkAsChanged();
        ProcessText();
    }

    protected override void OnDimensionsSet()
    {
        if (!mInProcess) { mShouldBeProcessed = true; ProcessText(); }
    }

    bool mInProcess;

    void ProcessText()
    {
        if (mInProcess) return;
        mInProcess = true;
        mShouldBeProcessed = false;
        // ShrinkContent and ClampContent only wrap to the width here, so the font size is never
        // reduced and lines below the label's height are kept. In NGUI, ShrinkContent lowers the
        // printed font size until the text fits, and ClampContent drops text that does not fit in
        // the height.
        float limit = (mOverflow == Overflow.ResizeFreely) ? float.MaxValue : mWidth;
        mLines = NGUIText.Wrap(mText, mFontSize, mSpacingX, limit, limit, false, mEncoding);
        if (mMaxLineCount > 0 && mLines.Count > mMaxLineCount) mLines.RemoveRange(mMaxLineCount, mLines.Count - mMaxLineCount);
        mCalculatedSize = NGUIText.Measure(mText, mLines, mFontSize, mSpacingX, mSpacingY, mEncoding);
        if (mOverflow == Overflow.ResizeFreely)
            SetDimensions(Mathf.CeilToInt(mCalculatedSize.x), Mathf.CeilToInt(mCalculatedSize.y));
        else if (mOverflow == Overflow.ResizeHeight)
            SetDimensions(mWidth, Mathf.CeilToInt(mCalculatedSize.y));
        mInProcess = false;
    }

    /// Makes the label as large as its text (NGUI rounds both sides up to even numbers).
    public void AssumeNaturalSize()
    {
        mInProcess = true;
        List<NGUIText.Line> lines = NGUIText.Wrap(mText, mFontSize, mSpacingX, float.MaxValue, float.MaxValue, false, mEncoding);
        Vector2 size = NGUIText.Measure(mText, lines, mFontSize, mSpacingX, mSpacingY, mEncoding);
        int w = Mathf.RoundToInt(size.x);
        int h = Mathf.RoundToInt(size.y);
        if ((w & 1) == 1) ++w;
        if ((h & 1) == 1) ++h;
        SetDimensions(w, h);
        mInProcess = false;
        mShouldBeProcessed = true;
        ProcessText();
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mOverflow == Overflow.ResizeFreely) AssumeNaturalSize();
    }

    /// The game's call: splits text into rows for its rich-text layout. The first row gets
    /// firstLineWidth (it may stay empty when nothing fits there), every other row lineWidth.
    /// Eastern text breaks between any two characters, other text between words. No character
    /// is dropped: a row keeps the space or '\n' it breaks at, so the rows joined are the text.
    public string[] CalcurlateRowText(string rowText, int firstLineWidth, int lineWidth, bool isEastern)
    {
        if (rowText == null) rowText = "";
        List<NGUIText.Line> lines = NGUIText.Wrap(rowText, mFontSize, mSpacingX, firstLineWidth, lineWidth, isEastern, mEncoding, true);
        string[] result = new string[lines.Count];
        for (int i = 0; i < lines.Count; ++i) result[i] = rowText.Substring(lines[i].start, lines[i].length);
        return result;
    }

    /// Index into text of the character at the given local position, or -1.
    public int GetCharacterIndexAtPosition(Vector3 localPos)
    {
        if (mShouldBeProcessed) ProcessText();
        if (mLines.Count == 0) return -1;
        Vector4 dims = drawingDimensions;
        float lineHeight = mFontSize + mSpacingY;
        if (lineHeight <= 0f) return -1;
        int row = Mathf.FloorToInt((dims.w - localPos.y) / lineHeight);
        if (row < 0 || row >= mLines.Count) return -1;
        NGUIText.Line line = mLines[row];
        float lineWidth = NGUIText.MeasureLine(mText, line, mFontSize, mSpacingX, mEncoding);
        Alignment al = mAlignment;
        if (al == Alignment.Automatic)
        {
            float px = pivotOffset.x;
            al = px == 0f ? Alignment.Left : (px == 1f ? Alignment.Right : Alignment.Center);
        }
        float x = dims.x;
        if (al == Alignment.Center) x += (mWidth - lineWidth) * 0.5f;
        else if (al == Alignment.Right) x = dims.z - lineWidth;
        if (localPos.x < x) return -1;
        int end = line.start + line.length;
        for (int i = line.start; i < end; )
        {
            if (mEncoding && mText[i] == '[')
            {
                int j = i;
                if (NGUIText.ParseSymbol(mText, ref j)) { i = j; continue; }
            }
            float adv = NGUIText.GlyphWidth(mText[i], mFontSize) + mSpacingX;
            if (localPos.x < x + adv) return i;
            x += adv;
            ++i;
        }
        return -1;
    }

    public string GetUrlAtPosition(Vector3 worldPos)
    {
        return GetUrlAtCharacterIndex(GetCharacterIndexAtPosition(transform.InverseTransformPoint(worldPos)));
    }

    public string GetUrlAtCharacterIndex(int characterIndex)
    {
        if (characterIndex != -1 && characterIndex < mText.Length - 6)
        {
            int linkStart;
            if (string.CompareOrdinal(mText, characterIndex, "[url=", 0, 5) == 0) linkStart = characterIndex;
            else linkStart = mText.LastIndexOf("[url=", characterIndex, System.StringComparison.Ordinal);
            if (linkStart == -1) return null;
            linkStart += 5;
            int linkEnd = mText.IndexOf("]", linkStart, System.StringComparison.Ordinal);
            if (linkEnd == -1) return null;
            int urlEnd = mText.IndexOf("[/url]", linkEnd, System.StringComparison.Ordinal);
            if (urlEnd == -1 || characterIndex <= urlEnd) return mText.Substring(linkStart, linkEnd - linkStart);
        }
        return null;
    }
}

/// NGUI's text helper. Measuring here uses a fixed glyph model: wide (CJK, Hangul, full-width)
/// characters are fontSize wide, all others half of it; rows are fontSize + spacingY apart.
public static class NGUIText
{
    public struct Line
    {
        public int start;
        public int length;
        public Line(int start, int length) { this.start = start; this.length = length; }
    }

    public static bool IsHex(char ch)
    {
        return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
    }

    static bool IsWide(char ch)
    {
        return (ch >= 0x1100 && ch <= 0x115F) || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3)
            || (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFE30 && ch <= 0xFE4F) || (ch >= 0xFF00 && ch <= 0xFF60) || (ch >= 0xFFE0 && ch <= 0xFFE6);
    }

    public static float GlyphWidth(char ch, int fontSize)
    {
        if (ch == '\n') return 0f;
        return IsWide(ch) ? fontSize : fontSize * 0.5f;
    }

    /// Recognises an NGUI markup symbol at text[index] ([b], [-], [RRGGBB], [url=...], ...) and moves index past it.
    public static bool ParseSymbol(string text, ref int index)
    {
        int length = text.Length;
        if (index + 3 > length || text[index] != '[') return false;
        if (text[index + 2] == ']')
        {
            char c = text[index + 1];
            if (c == '-' || c == 'b' || c == 'i' || c == 'u' || c == 's' || c == 'c') { index += 3; return true; }
        }
        if (index + 4 <= length && text[index + 1] == '/' && text[index + 3] == ']')
        {
            char c = text[index + 2];
            if (c == 'b' || c == 'i' || c == 'u' || c == 's' || c == 'c') { index += 4; return true; }
        }
        if (index + 5 <= length && text[index + 4] == ']' && (string.CompareOrdinal(text, index, "[sub]", 0, 5) == 0 || string.CompareOrdinal(text, index, "[sup]", 0, 5) == 0)) { index += 5; return true; }
        if (index + 6 <= length && text[index + 5] == ']' && (string.CompareOrdinal(text, index, "[/sub]", 0, 6) == 0 || string.CompareOrdinal(text, index, "[/sup]", 0, 6) == 0 || string.CompareOrdinal(text, index, "[/url]", 0, 6) == 0)) { index += 6; return true; }
        if (index + 5 <= length && string.CompareOrdinal(text, index, "[url=", 0, 5) == 0)
        {
            int closing = text.IndexOf(']', index + 4);
            if (closing != -1) { index = closing + 1; return true; }
            index = length;
            return true;
        }
        if (index + 8 <= length && text[index + 7] == ']' && AllHex(text, index + 1, 6)) { index += 8; return true; }
        if (index + 10 <= length && text[index + 9] == ']' && AllHex(text, index + 1, 8)) { index += 10; return true; }
        return false;
    }

    static bool AllHex(string text, int start, int count)
    {
        for (int i = 0; i < count; ++i) if (!IsHex(text[start + i])) return false;
        return true;
    }

    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            if (text[i] == '[')
            {
                int j = i;
                if (ParseSymbol(text, ref j)) { i = j; continue; }
            }
            sb.Append(text[i++]);
        }
        return sb.ToString();
    }

    /// Breaks text into lines: the first at most firstWidth wide, the rest at most width.
    /// '\n' always breaks. A first line that cannot take the next piece stays empty; any other
    /// line takes at least one character. The '\n' or space a line breaks at is dropped, or with
    /// keepBreaks kept at the end of that line (so the lines put together give the text back).
    public static List<Line> Wrap(string text, int fontSize, int spacingX, float firstWidth, float width, bool eastern, bool encoding)
    {
        return Wrap(text, fontSize, spacingX, firstWidth, width, eastern, encoding, false);
    }

    public static List<Line> Wrap(string text, int fontSize, int spacingX, float firstWidth, float width, bool eastern, bool encoding, bool keepBreaks)
    {
        int keep = keepBreaks ? 1 : 0;
        List<Line> lines = new List<Line>();
        if (text == null) text = "";
        int lineStart = 0;
        int i = 0;
        float cur = 0f;
        bool any = false;
        float limit = firstWidth;
        int n = text.Length;
        while (i < n)
        {
            char c = text[i];
            if (c == '\n')
            {
                lines.Add(new Line(lineStart, i + keep - lineStart));
                lineStart = ++i; cur = 0f; any = false; limit = width;
                continue;
            }
            if (encoding && c == '[')
            {
                int j = i;
                if (ParseSymbol(text, ref j)) { i = j; continue; }
            }
            if (eastern || c == ' ' || IsWide(c))
            {
                float w = GlyphWidth(c, fontSize) + (any ? spacingX : 0);
                if (cur + w > limit && (any || lines.Count == 0 && limit < width))
                {
                    bool atSpace = c == ' ' && !eastern;
                    lines.Add(new Line(lineStart, i + (atSpace ? keep : 0) - lineStart));
                    if (atSpace) ++i;
                    lineStart = i; cur = 0f; any = false; limit = width;
                    continue;
                }
                cur += w; any = true; ++i;
                continue;
            }
            // a western word: the run of narrow characters up to a space, a wide character or a break
            int end = i;
            float ww = 0f;
            bool wAny = any;
            while (end < n)
            {
                char d = text[end];
                if (d == ' ' || d == '\n' || IsWide(d)) break;
                if (encoding && d == '[')
                {
                    int j = end;
                    if (ParseSymbol(text, ref j)) { end = j; continue; }
                }
                ww += GlyphWidth(d, fontSize) + (wAny ? spacingX : 0);
                wAny = true;
                ++end;
            }
            if (cur + ww <= limit) { cur += ww; any = true; i = end; continue; }
            if (any || lines.Count == 0 && limit < width)
            {
                lines.Add(new Line(lineStart, i - lineStart));
                lineStart = i; cur = 0f; any = false; limit = width;
                continue;
            }
            // the word is longer than a whole line: split it between characters
            while (i < end)
            {
                char d = text[i];
                if (encoding && d == '[')
                {
                    int j = i;
                    if (ParseSymbol(text, ref j)) { i = j; continue; }
                }
                float w = GlyphWidth(d, fontSize) + (any ? spacingX : 0);
                if (any && cur + w > limit) break;
                cur += w; any = true; ++i;
            }
            if (i < end)
            {
                lines.Add(new Line(lineStart, i - lineStart));
                lineStart = i; cur = 0f; any = false; limit = width;
            }
        }
        lines.Add(new Line(lineStart, n - lineStart));
        return lines;
    }

    public static float MeasureLine(string text, Line line, int fontSize, int spacingX, bool encoding)
    {
        float w = 0f;
        bool any = false;
        int end = line.start + line.length;
        for (int i = line.start; i < end; )
        {
            if (encoding && text[i] == '[')
            {
                int j = i;
                if (ParseSymbol(text, ref j)) { i = j; continue; }
            }
            w += GlyphWidth(text[i], fontSize) + (any ? spacingX : 0);
            any = true;
            ++i;
        }
        return w;
    }

    public static Vector2 Measure(string text, List<Line> lines, int fontSize, int spacingX, int spacingY, bool encoding)
    {
        float maxX = 0f;
        for (int i = 0; i < lines.Count; ++i) maxX = Mathf.Max(maxX, MeasureLine(text, lines[i], fontSize, spacingX, encoding));
        int count = lines.Count;
        if (count > 1 && lines[count - 1].length == 0) --count;
        if (maxX <= 0f && (count == 0 || count == 1 && lines[0].length == 0)) return Vector2.zero;
        return new Vector2(maxX, count * (fontSize + spacingY) - spacingY);
    }

    public static Vector2 CalculatePrintedSize(string text, int fontSize, int spacingX, int spacingY, float regionWidth, bool encoding)
    {
        List<Line> lines = Wrap(text, fontSize, spacingX, regionWidth, regionWidth, false, encoding);
        return Measure(text, lines, fontSize, spacingX, spacingY, encoding);
    }
}
