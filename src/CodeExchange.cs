/*
 * Encodes text as "u" plus four hex digits per UTF-16 code unit, and decodes such strings back to
 * text.
 */
using System;
using System.Globalization;
using System.Text;

public class CodeExchange
{
    public static string StringToUnicode(string value)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(value);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < bytes.Length; i += 2)
        {
            // Encoding.Unicode is little-endian, so the high byte bytes[i + 1] is written first:
            // "A" gives bytes 41 00 and becomes "u0041".
            builder.AppendFormat("u{0}{1}", bytes[i + 1].ToString("x").PadLeft(2, '0'), bytes[i].ToString("x").PadLeft(2, '0'));
        }
        return builder.ToString();
    }

    public static string UnicodeToString(string unicode)
    {
        string result = string.Empty;
        string[] codes = unicode.Split(new char[] { 'u' });
        // Piece 0 is whatever came before the first "u" and is skipped, so "u0041u0042" splits
        // into "", "0041" and "0042" and decodes to "AB".
        for (int i = 1; i < codes.Length; i++)
        {
            result += (char)int.Parse(codes[i], NumberStyles.HexNumber);
        }
        return result;
    }
}
