using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hash helpers for the platform sign-in requests.
/// </summary>
public static class Algorithm
{
    /// <summary>
    /// MD5 of the UTF-8 bytes of the text as 32 lower-case hex digits.
    /// </summary>
    public static string GetMD5_32(string _text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(_text ?? string.Empty));
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            for (int i = 0; i < hash.Length; ++i)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
