/*
 * Encrypts and decrypts strings with DES. GetKey builds both the key and the IV from the first
 * eight characters of the given key. The Base64 text from EncryptDES goes back to the original
 * only through DecryptDES with the same first eight characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// DES with an 8-character key (used as key and IV), UTF-8 text in, Base64 text out.
/// </summary>
public static class DesCode
{
    public static string EncryptDES(string encryptString, string encryptKey)
    {
        byte[] input = Encoding.UTF8.GetBytes(encryptString);
        using (DES des = DES.Create())
        using (ICryptoTransform transform = des.CreateEncryptor(GetKey(encryptKey), GetKey(encryptKey)))
        {
            return Convert.ToBase64String(transform.TransformFinalBlock(input, 0, input.Length));
        }
    }

    public static string DecryptDES(string decryptString, string decryptKey)
    {
        byte[] input = Convert.FromBase64String(decryptString);
        using (DES des = DES.Create())
        using (ICryptoTransform transform = des.CreateDecryptor(GetKey(decryptKey), GetKey(decryptKey)))
        {
            return Encoding.UTF8.GetString(transform.TransformFinalBlock(input, 0, input.Length));
        }
    }

    private static byte[] GetKey(string key)
    {
        // A key shorter than 8 characters makes Substring throw. Characters past the eighth are
        // ignored, and non-ASCII characters give more than the 8 bytes DES takes.
        return Encoding.UTF8.GetBytes(key.Substring(0, 8));
    }
}
