using System;
using UnityEngine;

namespace ObraTix
{
    /// <summary>
    /// Protected Bool - type for flags where the in-memory encryption is desirable.
    /// </summary>
    [Serializable]
    public struct ProtectedBool : IDisposable, IEquatable<ProtectedBool>
    {
        #region Variables

        #pragma warning disable 0414

        /// <summary>
        /// 1 for true and 0 for false, XOR-ed with _secret.
        /// </summary>
        [SerializeField, HideInInspector]
        int _value;

        /// <summary>
        /// The mask is serialized with the value, so deserialized data decodes with the mask it
        /// was written under. A default (all zero) instance reads as false.
        /// </summary>
        [SerializeField, HideInInspector]
        int _secret;

        #pragma warning restore 0414

        #region ctor

        internal ProtectedBool(bool value)
        {
            _secret = Random.Next();
            _value = (value ? 1 : 0) ^ _secret;
        }

        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Clear memory of protected variable
        /// </summary>
        public void Dispose()
        {
            // After Dispose both fields are zero, so Value reads as false.
            _secret = 0;
            _value = 0;
        }

        #endregion

        #region Property
        /// <summary>
        /// Any decoded value other than 0 reads as true.
        /// </summary>
        internal bool Value
        {
            get
            {
                return (_value ^ _secret) != 0;
            }

            // The existing mask is kept, so the setter does not re-randomize _secret.
            set
            {
                _value = (value ? 1 : 0) ^ _secret;
            }
        }
        #endregion

        #region Overrides

        public override string ToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// The hash comes from the decoded value, so it does not depend on the mask.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is ProtectedBool)
            {
                return Value == ((ProtectedBool)obj).Value;
            }
            else if (obj is bool)
            {
                return Value == (bool)obj;
            }

            return false;
        }
        #endregion

        #region IEquatable
        bool IEquatable<ProtectedBool>.Equals(ProtectedBool v)
        {
            return Value == v.Value;
        }

        #endregion

        #region Operators

        #region ==, !=

        public static bool operator ==(ProtectedBool val1, ProtectedBool val2)
        {
            return val1.Value == val2.Value;
        }

        public static bool operator !=(ProtectedBool val1, ProtectedBool val2)
        {
            return val1.Value != val2.Value;
        }

        public static bool operator ==(ProtectedBool val1, bool val2)
        {
            return val1.Value == val2;
        }

        public static bool operator !=(ProtectedBool val1, bool val2)
        {
            return val1.Value != val2;
        }

        public static bool operator ==(bool val1, ProtectedBool val2)
        {
            return val1 == val2.Value;
        }

        public static bool operator !=(bool val1, ProtectedBool val2)
        {
            return val1 != val2.Value;
        }
        #endregion

        #endregion

        #region Conversions

        /// <summary>
        /// Lets the flag stand where a bool is read, e.g. if (cData.noBoss).
        /// </summary>
        public static implicit operator bool(ProtectedBool d)
        {
            return d.Value;
        }

        public static implicit operator ProtectedBool(bool d)
        {
            return new ProtectedBool(d);
        }

        #endregion
    }
}
