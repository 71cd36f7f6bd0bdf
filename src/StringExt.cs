/*
 * String helpers for capitalizing, numbered names, Base64 round trips through UTF-8 and SHA-1 hex
 * digests.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;

public static class StringExt
{
    public static string Capitalize(this string self)
    {
        // An empty string throws, since self[0] is read.
        return char.ToUpper(self[0]) + self.Substring(1);
    }

    public static string Variation(this string self, int v)
    {
        // Pads the number to four digits: "walk" with 7 gives walk_0007, while 12345 is kept
        // whole.
        return self + "_" + v.ToString().PadLeft(4, '0');
    }

    public static string ToBase64(this string self)
    {
        byte[] enc_bytes = System.Text.Encoding.UTF8.GetBytes(self);
        return Convert.ToBase64String(enc_bytes);
    }
    public static string FromBase64(this string self)
    {
        // Invalid Base64 input makes Convert.FromBase64String throw FormatException.
        byte[] dec_bytes = Convert.FromBase64String(self);
        return System.Text.Encoding.UTF8.GetString(dec_bytes, 0, dec_bytes.Length);
    }

    public static string ToSHA1(this string self)
    {
        var sha1 = new SHA1Managed();
        byte[] buffer = Encoding.UTF8.GetBytes(self);
        byte[] checksum = sha1.ComputeHash(buffer);

        var result = string.Empty;
        for (int i = 0; i < checksum.Length; ++i) {
            // Each of the 20 hash bytes becomes two lowercase hex digits, giving a 40-character
            // string.
            result += string.Format("{0:x2}", checksum[i]);
        }

        return result;
    }
}
