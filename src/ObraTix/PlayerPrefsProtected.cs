using System.Globalization;
using UnityEngine;

namespace ObraTix
{
    /// <summary>
    /// Protection - PlayerPrefs whose stored values are encrypted with StrEncrypt. Keys are kept
    /// as they are; every value is written as a string, so ints and floats come back only through
    /// these getters.
    /// </summary>
    internal static class PlayerPrefsProtected
    {
        internal static void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A missing key, or a value that does not decrypt to an int, gives defaultValue.
        /// </summary>
        internal static int GetInt(string key, int defaultValue)
        {
            int result;
            if (int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;

            return defaultValue;
        }

        /// <summary>
        /// The "R" round-trip format, so the float reads back bit for bit.
        /// </summary>
        internal static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        internal static float GetFloat(string key, float defaultValue)
        {
            float result;
            if (float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;

            return defaultValue;
        }

        /// <summary>
        /// EncryptStringUTF8 gives null for "", so an empty value is stored as "" and reads back
        /// as "".
        /// </summary>
        internal static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, StrEncrypt.EncryptStringUTF8(value) ?? string.Empty);
        }

        /// <summary>
        /// A missing key gives "". A value that does not decrypt gives null.
        /// </summary>
        internal static string GetString(string key)
        {
            if (!PlayerPrefs.HasKey(key))
                return string.Empty;

            return StrEncrypt.DecryptStringUTF8(PlayerPrefs.GetString(key));
        }

        internal static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
