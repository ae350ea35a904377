// Stand-in for XUPorter's MiniJSON: jsonDecode (JSON text to Hashtable/ArrayList/string/number/bool/null) and jsonEncode.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace XUPorterJSON
{
    /// <summary>
    /// Objects decode to Hashtable, arrays to ArrayList, strings to string, true/false to bool, null to null; a number
    /// without fraction or exponent that fits decodes to long, any other number to double.
    /// </summary>
    public static class MiniJSON
    {
        /// <summary>Parses JSON text. Returns null when the text is null or not valid JSON.</summary>
        public static object jsonDecode(string json)
        {
            if (json == null)
            {
                return null;
            }
            Parser parser = new Parser(json);
            object value;
            if (!parser.TryParseDocument(out value))
            {
                return null;
            }
            return value;
        }

        /// <summary>
        /// Writes a value as JSON: IDictionary as an object (keys as strings), other IEnumerable as an array, strings,
        /// chars, bools, numbers (invariant culture), null. Anything else is written as the string of its ToString().
        /// </summary>
        public static string jsonEncode(object json)
        {
            StringBuilder builder = new StringBuilder();
            WriteValue(builder, json);
            return builder.ToString();
        }

        private static void WriteValue(StringBuilder _sb, object _value)
        {
            if (_value == null)
            {
                _sb.Append("null");
            }
            else if (_value is string)
            {
                WriteString(_sb, (string)_value);
            }
            else if (_value is char)
            {
                WriteString(_sb, _value.ToString());
            }
            else if (_value is bool)
            {
                _sb.Append((bool)_value ? "true" : "false");
            }
            else if (_value is IDictionary)
            {
                IDictionary dict = (IDictionary)_value;
                _sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dict)
                {
                    if (!first)
                    {
                        _sb.Append(',');
                    }
                    first = false;
                    WriteString(_sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    _sb.Append(':');
                    WriteValue(_sb, entry.Value);
                }
                _sb.Append('}');
            }
            else if (_value is IEnumerable)
            {
                _sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)_value)
                {
                    if (!first)
                    {
                        _sb.Append(',');
                    }
                    first = false;
                    WriteValue(_sb, item);
                }
                _sb.Append(']');
            }
            else if (_value is float || _value is double || _value is decimal)
            {
                double d = Convert.ToDouble(_value, CultureInfo.InvariantCulture);
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    _sb.Append("null");
                }
                else
                {
                    _sb.Append(Convert.ToString(_value, CultureInfo.InvariantCulture));
                }
            }
            else if (_value is Enum)
            {
                WriteString(_sb, _value.ToString());
            }
            else if (_value is IConvertible && IsNumber((IConvertible)_value))
            {
                _sb.Append(Convert.ToString(_value, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(_sb, _value.ToString());
            }
        }

        private static bool IsNumber(IConvertible _value)
        {
            switch (_value.GetTypeCode())
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return true;
                default:
                    return false;
            }
        }

        private static void WriteString(StringBuilder _sb, string _s)
        {
            _sb.Append('"');
            foreach (char c in _s)
            {
                switch (c)
                {
                    case '"': _sb.Append("\\\""); break;
                    case '\\': _sb.Append("\\\\"); break;
                    case '\b': _sb.Append("\\b"); break;
                    case '\f': _sb.Append("\\f"); break;
                    case '\n': _sb.Append("\\n"); break;
                    case '\r': _sb.Append("\\r"); break;
                    case '\t': _sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            _sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            _sb.Append(c);
                        }
                        break;
                }
            }
            _sb.Append('"');
        }

        private sealed class Parser
        {
            private readonly string mText;
            private int mPos;

            public Parser(string _text)
            {
                mText = _text;
            }

            public bool TryParseDocument(out object _value)
            {
                _value = null;
                SkipWhite();
                if (!TryParseValue(out _value))
                {
                    return false;
                }
                SkipWhite();
                return mPos == mText.Length;
            }

            private void SkipWhite()
            {
                while (mPos < mText.Length && char.IsWhiteSpace(mText[mPos]))
                {
                    mPos++;
                }
            }

            private bool TryParseValue(out object _value)
            {
                _value = null;
                SkipWhite();
                if (mPos >= mText.Length)
                {
                    return false;
                }
                char c = mText[mPos];
                switch (c)
                {
                    case '{':
                        return TryParseObject(out _value);
                    case '[':
                        return TryParseArray(out _value);
                    case '"':
                        string s;
                        bool ok = TryParseString(out s);
                        _value = s;
                        return ok;
                    case 't':
                        _value = true;
                        return Literal("true");
                    case 'f':
                        _value = false;
                        return Literal("false");
                    case 'n':
                        _value = null;
                        return Literal("null");
                    default:
                        if (c == '-' || (c >= '0' && c <= '9'))
                        {
                            return TryParseNumber(out _value);
                        }
                        return false;
                }
            }

            private bool Literal(string _word)
            {
                if (string.CompareOrdinal(mText, mPos, _word, 0, _word.Length) != 0)
                {
                    return false;
                }
                mPos += _word.Length;
                return true;
            }

            private bool TryParseObject(out object _value)
            {
                Hashtable table = new Hashtable();
                _value = null;
                mPos++; // {
                SkipWhite();
                if (mPos < mText.Length && mText[mPos] == '}')
                {
                    mPos++;
                    _value = table;
                    return true;
                }
                while (true)
                {
                    SkipWhite();
                    if (mPos >= mText.Length || mText[mPos] != '"')
                    {
                        return false;
                    }
                    string key;
                    if (!TryParseString(out key))
                    {
                        return false;
                    }
                    SkipWhite();
                    if (mPos >= mText.Length || mText[mPos] != ':')
                    {
                        return false;
                    }
                    mPos++;
                    object item;
                    if (!TryParseValue(out item))
                    {
                        return false;
                    }
                    table[key] = item;
                    SkipWhite();
                    if (mPos >= mText.Length)
                    {
                        return false;
                    }
                    if (mText[mPos] == ',')
                    {
                        mPos++;
                        continue;
                    }
                    if (mText[mPos] == '}')
                    {
                        mPos++;
                        _value = table;
                        return true;
                    }
                    return false;
                }
            }

            private bool TryParseArray(out object _value)
            {
                ArrayList list = new ArrayList();
                _value = null;
                mPos++; // [
                SkipWhite();
                if (mPos < mText.Length && mText[mPos] == ']')
                {
                    mPos++;
                    _value = list;
                    return true;
                }
                while (true)
                {
                    object item;
                    if (!TryParseValue(out item))
                    {
                        return false;
                    }
                    list.Add(item);
                    SkipWhite();
                    if (mPos >= mText.Length)
                    {
                        return false;
                    }
                    if (mText[mPos] == ',')
                    {
                        mPos++;
                        continue;
                    }
                    if (mText[mPos] == ']')
                    {
                        mPos++;
                        _value = list;
                        return true;
                    }
                    return false;
                }
            }

            private bool TryParseString(out string _value)
            {
                _value = null;
                StringBuilder sb = new StringBuilder();
                mPos++; // opening quote
                while (mPos < mText.Length)
                {
                    char c = mText[mPos++];
                    if (c == '"')
                    {
                        _value = sb.ToString();
                        return true;
                    }
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (mPos >= mText.Length)
                    {
                        return false;
                    }
                    char e = mText[mPos++];
                    switch (e)
                    {
                        case '"': sb.Append('"'); break;
                        case '\\': sb.Append('\\'); break;
                        case '/': sb.Append('/'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (mPos + 4 > mText.Length ||
                                !int.TryParse(mText.Substring(mPos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            {
                                return false;
                            }
                            sb.Append((char)code);
                            mPos += 4;
                            break;
                        default:
                            return false;
                    }
                }
                return false;
            }

            private bool TryParseNumber(out object _value)
            {
                _value = null;
                int start = mPos;
                bool integral = true;
                if (mText[mPos] == '-')
                {
                    mPos++;
                }
                while (mPos < mText.Length)
                {
                    char c = mText[mPos];
                    if (c >= '0' && c <= '9')
                    {
                        mPos++;
                    }
                    else if (c == '.' || c == 'e' || c == 'E' || c == '+' || c == '-')
                    {
                        integral = false;
                        mPos++;
                    }
                    else
                    {
                        break;
                    }
                }
                string number = mText.Substring(start, mPos - start);
                long l;
                // A number with no '.', 'e', 'E', '+' or '-' after its sign that fits a long
                // becomes a long here (so "12" gives 12L and "1e2" gives 100.0), unlike XUPorter's
                // MiniJSON, which decodes every number to double.
                if (integral && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                {
                    _value = l;
                    return true;
                }
                double d;
                if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    _value = d;
                    return true;
                }
                return false;
            }
        }
    }
}
