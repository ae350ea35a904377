/*
 * Compacts a string into bytes and back by replacing space-separated integer tokens with tagged
 * binary values and copying all other text as raw UTF-8. Encode walks the UTF-8 bytes token by
 * token; a space followed by a positive whole number, optionally with '-', of at most 19 digits
 * and no leading zero becomes a tag byte plus a little-endian magnitude written by SetNumber.
 * Decode reads tags back, reinserting the implied space and sign, and copies runs of other bytes
 * as text until the next byte in the tag range.
 */
using System;
using System.Text;

internal class StrRevise
{
    public StrRevise()
    {

    }

    /// <summary>
    /// Writes a tag then the magnitude in the fewest little-endian bytes of 1, 2, 3, 4 or 8; odd
    /// tags mark a negative value and even tags a positive one, and nSize advances past everything
    /// written.
    /// </summary>
    protected static void SetNumber(ref byte[] szTmp, ref int nSize, ulong unVal, bool bSigned)
    {
        // Example: 300 is 0x012C, so it skips this branch and writes tag 4 then 0x2C, 0x01; with
        // bSigned the tag would be 3.
        if (unVal <= 255)
        {
            szTmp[nSize++] = (byte)((bSigned) ? 1 : 2);
            szTmp[nSize++] = (byte)(unVal);
        }
        else if (unVal <= 65535)
        {
            szTmp[nSize++] = (byte)((bSigned) ? 3 : 4);
            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
        }
        else if (unVal <= 16777215)
        {
            szTmp[nSize++] = (byte)((bSigned) ? 5 : 6);
            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
        }
        else if (unVal <= 4294967295)
        {
            szTmp[nSize++] = (byte)((bSigned) ? 7 : 8);
            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
        }
        else if (unVal <= ulong.MaxValue)
        {
            szTmp[nSize++] = (byte)((bSigned) ? 15 : 16);
            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
            unVal >>= 8;

            szTmp[nSize++] = (byte)(unVal & 0xff);
        }
        return;
    }

    /// <summary>
    /// Returns null for null or empty input; otherwise the result holds exactly count bytes.
    /// </summary>
    public static byte[] Encode(string strSrc)
    {
        int count = 0;
        byte[] sRet = null;
        if (strSrc == null || strSrc.Length == 0)
            return sRet;

        // Works on UTF-8 bytes, so multibyte characters are never taken for spaces or digits and
        // are copied byte for byte.
        byte[] src = Encoding.UTF8.GetBytes(strSrc.ToCharArray(), 0, strSrc.Length);
        int nSize = src.Length;
        byte[] Result = new byte[nSize];
        for (int i = 0; i < nSize; i++)
        {
            // Number handling starts at a space or at a digit that is not the first byte; a digit
            // at position 0 is copied as text.
            if (src[i] == ' ' || (i != 0 && src[i] >= '0' && src[i] <= '9'))
            {
                // The space itself is consumed, since Decode puts it back in front of each number.
                if (src[i] == ' ')
                    i++;

                // A trailing space or one followed by another space is kept as a single 0x20;
                // stepping back lets the loop reach the next space and handle it the same way.
                if (nSize == i || src[i] == ' ')
                {
                    Result[count++] = 0x20;
                    i--;
                    continue;
                }
                // A lone "0" between a space and another space or a zero byte becomes the single
                // byte 0x0e, which Decode turns into " 0".
                if (src[i] == '0' && i + 1 < nSize)
                {
                    if (src[i + 1] == ' ' || src[i + 1] == 0)
                    {
                        Result[count++] = 0x0e;
                        continue;
                    }
                }
                int iTmp = i;

                // A leading '-' is skipped for digit scanning; iTmp != i later marks the value as
                // negative.
                if (src[i] == '-')
                    iTmp++;

                bool bNumber = true;
                // Only a nonzero first digit qualifies, so tokens like "012" stay text and keep
                // their leading zero.
                if (iTmp < nSize && src[iTmp] >= '1' && src[iTmp] <= '9')
                {
                    for (int j = iTmp + 1; j <= nSize; j++)
                    {
                        // More than 19 digits are kept as text; 19 digits always fit in a ulong,
                        // so Parse below cannot overflow.
                        if (j - iTmp > 19)
                        {
                            bNumber = false;
                            break;
                        }
                        if (j == nSize || src[j] == 0 || (src[j] < '0' || src[j] > '9'))
                        {
                            // Example: for " 12" with iTmp at '1', the scan stops at the end,
                            // parses "12" and writes tag 2 and byte 12.
                            ulong ulVal = ulong.Parse(Encoding.UTF8.GetString(src, iTmp, j - iTmp));
                            SetNumber(ref Result, ref count, ulVal, iTmp != i);
                            // Resumes just before the first non-digit, so a suffix like "b" in "
                            // 12b" is copied as text straight after the number.
                            i = j - 1;
                            break;
                        }
                        if (j == nSize || j-iTmp > 19)
                        {
                            bNumber = false;
                            break;
                        }
                    }
                }
                else
                    bNumber = false;

                if (!bNumber)
                {
                    // A token that is not a number keeps its space as 0x20 and is copied up to the
                    // next space.
                    Result[count++] = 0x20;
                    for (; i < nSize; i++)
                    {
                        if (src[i] == ' ')
                        {
                            i--;
                            break;
                        }

                        Result[count++] = src[i];
                    }
                }
            }
            else
            {
                // Text not preceded by a space is copied up to the next space; stepping back lets
                // the loop handle that space through the branch above.
                for (; i < nSize; i++)
                {
                    if (src[i] == ' ')
                    {
                        i--;
                        break;
                    }

                    Result[count++] = src[i];
                }
            }
        }

        // Trims the working buffer to the bytes actually written.
        sRet = new byte[count];
        Array.Copy(Result, sRet, count);
        return sRet;
    }

    /// <summary>
    /// Returns an empty string for null or empty input and reverses Encode tag by tag, reading the
    /// magnitude little-endian.
    /// </summary>
    public static string Decode(byte[] lpSrc)
    {
        if (lpSrc == null || lpSrc.Length == 0)
            return string.Empty;

        int index = 0;
        int nSize = lpSrc.Length;

        StringBuilder sb = new StringBuilder(nSize + nSize);

        // Set by a 0x17 byte, which has already written a space, so the next number skips its own.
        bool bS = false;
        while(index < nSize)
        {
            byte Node = lpSrc[index++];

            // Example: bytes 2, 12 decode to " 12" and bytes 1, 5 to " -5".
            if (Node == 1 || Node == 2)
            {
                byte node = lpSrc[index++];

                if (!bS)
                    sb.Append(' ');
                else
                    bS = false; 

                if (Node == 1) 
                    sb.Append('-');

                sb.Append((uint)node);
            }
            else if (Node == 3 || Node == 4)
            {
                ushort node = lpSrc[index++];
                ushort Tmp = lpSrc[index++];
                Tmp <<= 8;
                node |= Tmp;

                if (!bS)
                    sb.Append(' ');
                else
                    bS = false;

                if (Node == 3) sb.Append('-');
                sb.Append((uint)node);                
            }
            else if (Node == 5 || Node == 6)
            {
                uint node = lpSrc[index++];
                uint Tmp = lpSrc[index++];
                Tmp <<= 8;
                node |= Tmp;
                Tmp = lpSrc[index++];
                Tmp <<= 16;
                node |= Tmp;

                if (!bS)
                    sb.Append(' ');
                else
                    bS = false;

                if (Node == 5) 
                    sb.Append('-');

                sb.Append(node);
            }
            else if (Node == 7 || Node == 8)
            {
                uint node = lpSrc[index++];
                uint Tmp = lpSrc[index++];
                Tmp <<= 8;
                node |= Tmp;
                Tmp = lpSrc[index++];
                Tmp <<= 16;
                node |= Tmp;
                Tmp = lpSrc[index++];
                Tmp <<= 24;
                node |= Tmp;

                if (!bS)
                    sb.Append(' ');
                else
                    bS = false;

                if (Node == 7) 
                    sb.Append('-');

                sb.Append(node);
            }
            else if (Node == 15 || Node == 16)
            {
                ulong ulVal = lpSrc[index++];
                ulong Tmp = lpSrc[index++];
                Tmp <<= 8;
                ulVal |= Tmp;
                Tmp = lpSrc[index++];
                Tmp <<= 16;
                ulVal |= Tmp;
                Tmp = lpSrc[index++];
                Tmp <<= 24;
                ulVal |= Tmp;
                Tmp = lpSrc[index++];
                Tmp <<= 32;
                ulVal |= Tmp;
                Tmp = lpSrc[index++];
                Tmp <<= 40;
                ulVal |= Tmp;
                Tmp = lpSrc[index++];
                Tmp <<= 48;
                ulVal |= Tmp;
                Tmp = lpSrc[index++];
                Tmp <<= 56;
                ulVal |= Tmp;

                if (!bS)
                    sb.Append(' ');
                else
                    bS = false;

                if (Node == 15) 
                    sb.Append('-');

                sb.Append(ulVal);
            }
            else if (Node == 14)
            {
                (sb as StringBuilder).Append(" 0");
            }
            else if (Node == 0x17)
            {
                // Writes the space now and tells the next number not to add another one.
                bS = true;
                (sb as StringBuilder).Append(' ');
            }
            else
            {
                bS = false;
                // The byte read was not a tag, so index steps back and the byte is copied as text.
                --index;
                while (index < nSize)
                {
                    // Bytes above 128 are collected with the following bytes of 128 or more and
                    // decoded together as UTF-8, so multibyte characters come out whole.
                    if (lpSrc[index] > 128)
                    {
                        int j;
                        for (j = 1; index + j < nSize; j++)
                        {
                            if (lpSrc[index + j] < 128)
                                break;
                        }

                        char[] tmp = Encoding.UTF8.GetChars(lpSrc, index, j);
                        (sb as StringBuilder).Append(tmp);
                        index += j;
                    }
                    else
                        (sb as StringBuilder).Append((char)(lpSrc[index++]));

                    // Text stops at the end or at a byte Decode treats as a tag (0 to 9, 0x0E,
                    // 0x0F, 0x10 or 0x17), which the outer loop then reads.
                    if (index == nSize ||
                        lpSrc[index] <= 9 || lpSrc[index] == 0x0E || lpSrc[index] == 0x0F || lpSrc[index] == 0x10 || lpSrc[index] == 0x17)
                        break;
                }
             }
        }
        return sb.ToString();
    }
}
