using System;
using UnityEngine;

namespace ObraTix
{
    /// <summary>
    /// Protected String - type for strings where the in-memory encryption is desirable.
    /// </summary>
    [Serializable]
    public struct ProtectedString : IDisposable, IEquatable<ProtectedString>
    {
        #region Variables

        #pragma warning disable 0414

        /// <summary>
        /// Each char is stored as an int XOR-ed with _secret. Ints rather than chars, because a
        /// masked char may be half a surrogate pair, which a UTF-8 writer cannot keep.
        /// </summary>
        [SerializeField, HideInInspector]
        int[] _value;

        /// <summary>
        /// The mask is serialized with the value, so deserialized data decodes with the mask it
        /// was written under.
        /// </summary>
        [SerializeField, HideInInspector]
        int _secret;

        #pragma warning restore 0414

        #region ctor

        /// <summary>
        /// null is stored as "", as Unity never serializes a null string.
        /// </summary>
        internal ProtectedString(string value)
        {
            _secret = Random.Next();
            _value = Encode(value, _secret);
        }

        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Clear memory of protected variable
        /// </summary>
        public void Dispose()
        {
            // After Dispose the value is gone, so Value reads as "". The array is dropped, not
            // cleared, because copies of this struct share it.
            _secret = 0;
            _value = null;
        }

        #endregion

        #region Property
        /// <summary>
        /// A default instance (no chars stored, as from default or a fresh deserialized field)
        /// reads as "", never null.
        /// </summary>
        internal string Value
        {
            get
            {
                if (_value == null || _value.Length == 0)
                    return string.Empty;

                char[] chars = new char[_value.Length];

                for (int index = 0; index < chars.Length; ++index)
                    chars[index] = (char)(_value[index] ^ _secret);

                return new string(chars);
            }

            // The existing mask is kept, so the setter does not re-randomize _secret.
            set
            {
                _value = Encode(value, _secret);
            }
        }
        #endregion

        #region Overrides

        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// The hash comes from the decoded string, so it does not depend on the mask.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is ProtectedString)
            {
                return Value == ((ProtectedString)obj).Value;
            }
            else if (obj is string)
            {
                return Value == (string)obj;
            }

            return false;
        }
        #endregion

        #region IEquatable
        bool IEquatable<ProtectedString>.Equals(ProtectedString v)
        {
            return Value == v.Value;
        }

        #endregion

        #region Operators

        #region ==, !=

        public static bool operator ==(ProtectedString val1, ProtectedString val2)
        {
            return val1.Value == val2.Value;
        }

        public static bool operator !=(ProtectedString val1, ProtectedString val2)
        {
            return val1.Value != val2.Value;
        }

        public static bool operator ==(ProtectedString val1, string val2)
        {
            return val1.Value == val2;
        }

        public static bool operator !=(ProtectedString val1, string val2)
        {
            return val1.Value != val2;
        }

        public static bool operator ==(string val1, ProtectedString val2)
        {
            return val1 == val2.Value;
        }

        public static bool operator !=(string val1, ProtectedString val2)
        {
            return val1 != val2.Value;
        }
        #endregion

        #endregion

        #region Conversions

        public static implicit operator string(ProtectedString d)
        {
            return d.Value;
        }

        public static implicit operator ProtectedString(string d)
        {
            return new ProtectedString(d);
        }

        #endregion

        #region Protection
        /// <summary>
        /// Masks each char of value with secret; null and "" give null (read back as "").
        /// </summary>
        static int[] Encode(string value, int secret)
        {
            if (string.IsNullOrEmpty(value))
                return null;

            int[] data = new int[value.Length];

            for (int index = 0; index < data.Length; ++index)
                data[index] = value[index] ^ secret;

            return data;
        }
        #endregion
    }
}
