using System;

namespace ObraTix
{
    /// <summary>
    /// Protection - decoding of the encrypted resources that ResourcesDecrypt loads. By the
    /// owner's rule no decoder for the hidden resources is written here, so every member throws.
    /// </summary>
    internal static class DecryptTools
    {
        const string NotWritten = "Decoding of the hidden resources is not written here, by rule.";

        internal static string DecryptString(string data, string key)
        {
            throw new NotSupportedException(NotWritten);
        }

        internal static byte[] DecryptBytes(string data, string key)
        {
            throw new NotSupportedException(NotWritten);
        }

        internal static bool IsEncrypted(string data)
        {
            throw new NotSupportedException(NotWritten);
        }

        internal static string Decrypt_GetMeta(string data)
        {
            throw new NotSupportedException(NotWritten);
        }
    }
}
