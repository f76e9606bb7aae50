/*
 * Provides the crypto helpers for values sent to the server: RSA encryption with a public key read
 * from app settings, a SHA-512 hex digest of UTF-8 text, and conversion of a SecureString to a
 * plain string. Null text is treated as empty in both the encryption and the hash.
 */
using System;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace EVTELIN.Common.Utility
{
    /// <summary>
    /// 암호화 도구: 서버로 보내는 값의 RSA 암호화(서버 공개키, 설정 RsaPublicKey), 비밀번호 SHA-512 해시, SecureString 풀기.
    /// </summary>
    internal static class EncUtill
    {
        /// <summary>서버 공개키(RSA, PKCS#1 v1.5)로 암호화한 Base64 문자열</summary>
        public static string getRSAEncStringByChilkat(string plainText)
        {
            string publicKeyXml = ConfigurationManager.AppSettings["RsaPublicKey"];
            if (string.IsNullOrWhiteSpace(publicKeyXml))
                throw new InvalidOperationException("설정 RsaPublicKey(서버 공개키)가 없습니다.");

            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                // The key must be in the XML format FromXmlString reads (RSAKeyValue with Modulus
                // and Exponent).
                rsa.FromXmlString(publicKeyXml);
                // With PKCS#1 v1.5 padding, the UTF-8 input can be at most the key size in bytes
                // minus 11, e.g. 245 bytes for a 2048-bit key. Longer input throws
                // CryptographicException.
                byte[] encrypted = rsa.Encrypt(Encoding.UTF8.GetBytes(plainText ?? string.Empty), false);
                return Convert.ToBase64String(encrypted);
            }
        }

        /// <summary>SHA-512 해시 (소문자 16진수 128자)</summary>
        public static string getSha512(string plainText)
        {
            using (SHA512 sha = SHA512.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(plainText ?? string.Empty));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public static string ConvertToUnsecureString(SecureString securePassword)
        {
            if (securePassword == null)
                return string.Empty;

            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                // The finally block zeroes and frees the unmanaged copy; the returned managed
                // string is not cleared.
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
    }
}
