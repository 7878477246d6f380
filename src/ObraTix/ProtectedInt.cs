using System;
using UnityEngine;

namespace ObraTix
{
    /// <summary>
    /// Protected Int - type for integers where the in-memory encryption is desirable.
    /// </summary>
    [Serializable]
    public struct ProtectedInt : IDisposable, IEquatable<ProtectedInt>
    {
        #region Variables

        #pragma warning disable 0414

        /// <summary>
        /// The value XOR-ed with _secret, so the real number never sits in memory as it is.
        /// </summary>
        [SerializeField, HideInInspector]
        int _value;

        /// <summary>
        /// The mask is serialized with the value, so deserialized data decodes with the mask it
        /// was written under. A default (all zero) instance reads as 0.
        /// </summary>
        [SerializeField, HideInInspector]
        int _secret;

        #pragma warning restore 0414

        #region ctor

        internal ProtectedInt(int value)
        {
            _secret = Random.Next();
            _value = value ^ _secret;
        }

        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Clear memory of protected variable
        /// </summary>
        public void Dispose()
        {
            // After Dispose both fields are zero, so Value reads as 0.
            _secret = 0;
            _value = 0;
        }

        #endregion

        #region Property
        /// <summary>
        /// Decoding XORs the stored int with _secret.
        /// </summary>
        internal int Value
        {
            get
            {
                return _value ^ _secret;
            }

            // The existing mask is kept, so the setter does not re-randomize _secret.
            set
            {
                _value = value ^ _secret;
            }
        }
        #endregion

        #region Overrides

        public override string ToString()
        {
            return Value.ToString();
        }

        public string ToString(string format)
        {
            return Value.ToString(format);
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
            if (obj is ProtectedInt)
            {
                return Value == ((ProtectedInt)obj).Value;
            }
            else if (obj is int)
            {
                return Value == (int)obj;
            }

            return false;
        }
        #endregion

        #region IEquatable
        bool IEquatable<ProtectedInt>.Equals(ProtectedInt v)
        {
            return Value == v.Value;
        }

        #endregion

        #region Operators

        #region ==, !=

        public static bool operator ==(ProtectedInt val1, ProtectedInt val2)
        {
            return val1.Value == val2.Value;
        }

        public static bool operator !=(ProtectedInt val1, ProtectedInt val2)
        {
            return val1.Value != val2.Value;
        }

        public static bool operator ==(ProtectedInt val1, int val2)
        {
            return val1.Value == val2;
        }

        public static bool operator !=(ProtectedInt val1, int val2)
        {
            return val1.Value != val2;
        }

        public static bool operator ==(int val1, ProtectedInt val2)
        {
            return val1 == val2.Value;
        }

        public static bool operator !=(int val1, ProtectedInt val2)
        {
            return val1 != val2.Value;
        }
        #endregion

        #region <, >, <=, >=

        public static bool operator <(ProtectedInt val1, ProtectedInt val2)
        {
            return val1.Value < val2.Value;
        }

        public static bool operator >(ProtectedInt val1, ProtectedInt val2)
        {
            return val1.Value > val2.Value;
        }

        public static bool operator <=(ProtectedInt val1, ProtectedInt val2)
        {
            return val1.Value <= val2.Value;
        }

        public static bool operator >=(ProtectedInt val1, ProtectedInt val2)
        {
            return val1.Value >= val2.Value;
        }

        public static bool operator <(ProtectedInt val1, int val2)
        {
            return val1.Value < val2;
        }

        public static bool operator >(ProtectedInt val1, int val2)
        {
            return val1.Value > val2;
        }

        public static bool operator <=(ProtectedInt val1, int val2)
        {
            return val1.Value <= val2;
        }

        public static bool operator >=(ProtectedInt val1, int val2)
        {
            return val1.Value >= val2;
        }

        public static bool operator <(int val1, ProtectedInt val2)
        {
            return val1 < val2.Value;
        }

        public static bool operator >(int val1, ProtectedInt val2)
        {
            return val1 > val2.Value;
        }

        public static bool operator <=(int val1, ProtectedInt val2)
        {
            return val1 <= val2.Value;
        }

        public static bool operator >=(int val1, ProtectedInt val2)
        {
            return val1 >= val2.Value;
        }
        #endregion

        /// <summary>
        /// Results are re-encoded under a new random mask. Other arithmetic (+, -, *, /, % and
        /// the compound assignments) goes through the implicit int conversions below, as int
        /// arithmetic, and is stored back re-encoded.
        /// </summary>
        public static ProtectedInt operator ++(ProtectedInt input)
        {
            return new ProtectedInt(input.Value + 1);
        }

        public static ProtectedInt operator --(ProtectedInt input)
        {
            return new ProtectedInt(input.Value - 1);
        }

        #endregion

        #region Conversions

        /// <summary>
        /// The only implicit conversion to an integral type, so a switch on a ProtectedInt
        /// switches on its int value.
        /// </summary>
        public static implicit operator int(ProtectedInt d)
        {
            return d.Value;
        }

        public static implicit operator ProtectedInt(int d)
        {
            return new ProtectedInt(d);
        }

        #endregion
    }
}
