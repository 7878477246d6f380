/*
 * Reversibly scrambles strings: a legacy form shifts each char by a fixed offset plus its index,
 * and the main form is a UTF-8 byte cipher whose keystream comes from two linear congruential
 * generators fed back with each plaintext byte. The encryptor puts one random byte in front as the
 * first feedback value and Base64-encodes the result. The decryptor reads that byte back and must
 * advance both generators exactly as the encryptor does, from the same starting constants.
 */
using System;
using System.Text;

namespace ObraTix
{
    /// <summary>
    /// String Encryprion and Decryption
    /// </summary>
    internal class StrEncrypt
    {
        /// <summary>
        /// Old Salt decryption
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        internal static string _DecryptStringFast(string str)
        {
            if (str == null)
                return null;

            char[] chars = str.ToCharArray();

            // Subtracts a fixed base plus the index from each char, wrapping within 16 bits; the
            // matching encoder must add the same amounts.
            for (int index = 0; index < chars.Length; ++index)
                chars[index] = (char)(chars[index] - (ushort)(5725 + index));

            return new string(chars);
        }

        /// <summary>
        /// Decrypt string full variant
        /// </summary>
        /// <param name="str">Encrypted string</param>
        /// <returns></returns>
        internal static string DecryptStringUTF8(string str)
        {
            try
            {
                uint i, j;
                i = 591983395;
                j = 1916441025;

                if (string.IsNullOrEmpty(str))
                    return str;
                byte[] bts = Convert.FromBase64String(str);
                // One byte shorter because bts[0] is the random feedback seed, not data; invalid
                // Base64 or a decode to zero bytes throws and is caught below as null.
                byte[] dec = new byte[bts.Length - 1];
                byte prev = bts[0];
                for (int index = 0; index < dec.Length; ++index)
                {
                    dec[index] = bts[index + 1];

                    // Both generators advance before every byte and fold in prev, which starts as
                    // the seed byte and then holds the previous plaintext byte, so one corrupted
                    // byte garbles everything after it. The uint multiplications wrap modulo 2^32
                    // before the remainder.
                    i = ((i * 4343255u + prev + 5235457u) % 4294967294u);
                    j = ((j * 5354354u + prev + 22646641u) % 4294967294u);
                    
                    // Undoes the encryptor's steps in reverse order: first subtract j's low byte,
                    // then XOR with i's low byte.
                    dec[index] = (byte)(dec[index] - (byte)j);
                    dec[index] = (byte)(dec[index] ^ i);

                    // Feedback must be the recovered plaintext byte, matching the encryptor, which
                    // takes prev before masking.
                    prev = dec[index];
                }
                return Encoding.UTF8.GetString(dec, 0, dec.Length);
            }
            catch
            {
                ///invalid
                return null;
            }
        }

        /// <summary>
        /// Seeded once from the clock at type initialization; only the prefix byte comes from it,
        /// so repeated encryptions of the same text can differ.
        /// </summary>
        static System.Random Rnd = new System.Random((int)DateTime.Now.Ticks);

        //encrypt
        internal static string EncryptStringUTF8(string str)
        {
            // Null or empty input gives null here, while the decryptor returns empty input
            // unchanged.
            if (str == null || str.Length == 0)
                return null;

            try
            {
                uint i, j;
                i = 591983395;
                j = 1916441025;

                byte[] bts = Encoding.UTF8.GetBytes(str);
                byte[] enc = new byte[bts.Length + 1];

                enc[0] = (byte)(Rnd.Next() % 256);

                byte prev = enc[0];

                for (int index = 1; index < enc.Length; ++index)
                {
                    enc[index] = bts[index - 1];

                    i = ((i * 4343255u + prev + 5235457u) % 4294967294u);
                    j = ((j * 5354354u + prev + 22646641u) % 4294967294u);

                    // prev takes the plaintext byte before masking, matching the decryptor's
                    // feedback.
                    prev = enc[index];

                    enc[index] = (byte)(enc[index] ^ i);
                    enc[index] = (byte)(enc[index] + (byte)j);
                }

                return Convert.ToBase64String(enc);
            }
            catch
            {
                ///invalid
                return null;
            }
        }
    }
}
