using System.Text;

/// <summary>
/// Right-to-left text support for the Arabic package. While Arabic is the current language the
/// labels show text right to left, so colour tags and left-to-right layouts are left out
/// (normalTextSupport is false). ForceFix prepares an Arabic string for a plain left-to-right label:
/// each letter takes its joined (presentation) form, lam-alef pairs become one ligature, and the
/// characters are put in visual order.
/// </summary>
public static class GameArabicSupport
{
    private const int Isolated = 0;
    private const int Final = 1;
    private const int Initial = 2;
    private const int Medial = 3;

    /// <summary>
    /// True when ordinary left-to-right text (with colour tags) can be used, i.e. the current
    /// language package is not Arabic.
    /// </summary>
    public static bool normalTextSupport
    {
        get { return GameSetting.languagePackage != LanguageType.Arabic; }
    }

    /// <summary>
    /// Shapes the Arabic letters of _text and reverses it for display on a left-to-right label,
    /// whatever the current language.
    /// </summary>
    public static string ForceFix(string _text)
    {
        if (string.IsNullOrEmpty(_text))
        {
            return _text;
        }
        StringBuilder shaped = new StringBuilder(_text.Length);
        for (int i = 0; i < _text.Length; i++)
        {
            char c = _text[i];
            int forms = FormCount(c);
            if (forms == 0)
            {
                shaped.Append(c);
                continue;
            }
            bool joinPrev = JoinsNext(Neighbour(_text, i, -1));
            int next = NeighbourIndex(_text, i, 1);
            if (c == '\u0644' && next >= 0 && LamAlefIndex(_text[next]) >= 0)
            {
                // lam + alef: one ligature (isolated or final form), the alef is consumed.
                shaped.Append((char)(0xFEF5 + LamAlefIndex(_text[next]) * 2 + (joinPrev ? 1 : 0)));
                for (int k = i + 1; k < next; k++)
                {
                    shaped.Append(_text[k]);
                }
                i = next;
                continue;
            }
            bool joinNext = forms == 4 && next >= 0 && (FormCount(_text[next]) > 1 || _text[next] == '\u0640');
            int form = joinPrev ? (joinNext ? Medial : Final) : (joinNext ? Initial : Isolated);
            if (form >= forms)
            {
                form = form == Medial ? Final : Isolated;
            }
            shaped.Append((char)(FormBase(c) + form));
        }
        char[] visual = shaped.ToString().ToCharArray();
        System.Array.Reverse(visual);
        return new string(visual);
    }

    // Number of presentation forms of an Arabic letter (Arabic Presentation Forms-B order:
    // isolated, final, initial, medial): 4 for letters joining both sides, 2 for letters joining
    // only the previous one, 1 for hamza, 0 for anything else.
    private static int FormCount(char c)
    {
        if (c == '\u0621') return 1;
        if ((c >= '\u0622' && c <= '\u0625') || c == '\u0627' || c == '\u0629' || (c >= '\u062F' && c <= '\u0632')
            || c == '\u0648' || c == '\u0649')
        {
            return 2;
        }
        if ((c >= '\u0626' && c <= '\u063A') || (c >= '\u0641' && c <= '\u064A')) return 4;
        return 0;
    }

    // First presentation form of letter c: the forms of U+0621..U+063A and U+0641..U+064A follow
    // one another from U+FE80 in letter order.
    private static int FormBase(char c)
    {
        int code = 0xFE80;
        for (char l = '\u0621'; l < c; l++)
        {
            code += FormCount(l);
        }
        return code;
    }

    private static bool JoinsNext(char c)
    {
        return FormCount(c) == 4 || c == '\u0640';
    }

    // Alef variants that form a ligature with lam: madda, hamza above, hamza below, plain.
    private static int LamAlefIndex(char c)
    {
        switch (c)
        {
            case '\u0622': return 0;
            case '\u0623': return 1;
            case '\u0625': return 2;
            case '\u0627': return 3;
            default: return -1;
        }
    }

    // Harakat (short vowel marks) sit on a letter and do not break the joining.
    private static bool IsMark(char c)
    {
        return c >= '\u064B' && c <= '\u0652';
    }

    private static int NeighbourIndex(string _text, int _index, int _step)
    {
        for (int i = _index + _step; i >= 0 && i < _text.Length; i += _step)
        {
            if (!IsMark(_text[i]))
            {
                return i;
            }
        }
        return -1;
    }

    private static char Neighbour(string _text, int _index, int _step)
    {
        int i = NeighbourIndex(_text, _index, _step);
        return i >= 0 ? _text[i] : '\0';
    }
}
