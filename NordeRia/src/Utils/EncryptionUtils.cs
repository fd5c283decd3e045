/*
 * Provides an MD5 digest as lower-case hex, and a DES round trip between UTF-8 text and Base64.
 * The encoder and decoder share one key and IV held in static fields. Text made by DESEncode can
 * only be read back by DESDecode because both use the same key, IV and the defaults of DES.Create.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NordeRia.Utils
{
    /// <summary>
    /// 加密工具：MD5 摘要与 DES 加解密
    /// </summary>
    public static class EncryptionUtils
    {
        /// <summary>
        /// Each array is eight ASCII bytes, the 64-bit key and block size DES requires. Changing
        /// either makes previously encoded strings undecodable.
        /// </summary>
        private static readonly byte[] DesKey = Encoding.ASCII.GetBytes("NrPos#18");
        private static readonly byte[] DesIV = Encoding.ASCII.GetBytes("Nr@Till7");

        /// <summary>
        /// UTF-8 文本的 MD5，小写十六进制
        /// </summary>
        public static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Null is hashed as the empty string, so Md5(null) equals Md5(""). "x2" writes
                // each of the 16 hash bytes as two lower-case hex digits, giving 32 characters.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// DES 加密，返回 Base64
        /// </summary>
        public static string DESEncode(string text)
        {
            using (DES des = DES.Create())
            using (ICryptoTransform encryptor = des.CreateEncryptor(DesKey, DesIV))
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// DES 解密 Base64 文本；无法解密时返回空串
        /// </summary>
        public static string DESDecode(string text)
        {
            try
            {
                using (DES des = DES.Create())
                using (ICryptoTransform decryptor = des.CreateDecryptor(DesKey, DesIV))
                {
                    // Invalid Base64, a wrong block length or bad padding throws and is caught
                    // below, and so does null input. Every failure therefore returns an empty
                    // string instead of an exception.
                    byte[] data = Convert.FromBase64String(text);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
