/*
 * Keeps a Vector3 as three ints, each the raw bits of one float component XORed with one
 * per-instance random key, so no stored field holds a plain coordinate. The nested InternalType
 * overlays a float and an int at offset 0 to turn a float into its bit pattern and back. The Value
 * getter unmasks and reinterprets all three components, and the setter re-masks them with the
 * existing key. Comparisons, hashing, ToString, + and -, and the implicit conversions are all
 * built on Value or on the masked ints, and Dispose resets every field to 0.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace ObraTix
{
    /// <summary>
    /// Protected Vector3 - type for vectors where the in-memory encryption is desirable.
    /// </summary>
    [Serializable]
    public struct ProtectedVector3 : IDisposable, IEquatable<ProtectedVector3>
    {
        #region Variables

        #pragma warning disable 0414

        /// <summary>
        /// Masked bits of the x component; _value2 and _value3 hold y and z in the same way.
        /// </summary>
        [SerializeField, HideInInspector]
        int _value1;
        [SerializeField, HideInInspector]
        int _value2;
        [SerializeField, HideInInspector]
        int _value3;

        /// <summary>
        /// One key shared by all three components; it is serialized too, so the masked values can
        /// be decoded after Unity restores them. The all-zero default state decodes to (0, 0, 0).
        /// </summary>
        [SerializeField, HideInInspector]
        int _secret;

        #pragma warning restore 0414

        #region ctor

        /// <summary>
        /// Fills x, y and z with the same float under one fresh key; with value 0 all three fields
        /// equal the key.
        /// </summary>
        internal ProtectedVector3(float value = 0)
        {
            _secret = Random.Next();
            _value1 = new InternalType(value).I0 ^ _secret;
            _value2 = new InternalType(value).I0 ^ _secret;
            _value3 = new InternalType(value).I0 ^ _secret;
        }

        internal ProtectedVector3(float x, float y, float z)
        {
            _secret = Random.Next();
            _value1 = new InternalType(x).I0 ^ _secret;
            _value2 = new InternalType(y).I0 ^ _secret;
            _value3 = new InternalType(z).I0 ^ _secret;
        }

        /// <summary>
        /// Backs the implicit conversion from Vector3 and the result of + and -, so each of those
        /// values carries a newly drawn key.
        /// </summary>
        internal ProtectedVector3(Vector3 value)
        {
            _secret = Random.Next();
            _value1 = new InternalType(value.x).I0 ^ _secret;
            _value2 = new InternalType(value.y).I0 ^ _secret;
            _value3 = new InternalType(value.z).I0 ^ _secret;
        }

        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Clear memory of protected variable
        /// </summary>
        public void Dispose()
        {
            // Zeroed fields decode to (0, 0, 0), so the instance stays usable. Since the type is a
            // struct, disposing a copy leaves the original's fields untouched.
            _secret = 0;
            
            _value1 = 0;
            _value2 = 0;
            _value3 = 0;
        }

        #endregion

        #region Property
        internal Vector3 Value
        {
            get
            {
                // Each field is XORed with the key to recover its bits, and InternalType's int
                // constructor turns them back into a float.
                return new Vector3(new InternalType(_value1 ^ _secret).Value, new InternalType(_value2 ^ _secret).Value, new InternalType(_value3 ^ _secret).Value);
            }

            // Keeps the current key, so all three components stay masked under one _secret.
            set
            {
                _value1 = new InternalType(value.x).I0 ^ _secret;
                _value2 = new InternalType(value.y).I0 ^ _secret;
                _value3 = new InternalType(value.z).I0 ^ _secret;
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
        /// Hashes the decoded vector, independent of the key, so instances with identical component
        /// bits give the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is ProtectedVector3)
            {
                ProtectedVector3 v = (ProtectedVector3)obj;

                // Bitwise test across different keys: XOR with v's key exposes v's raw bits, and
                // XOR with this key masks them as this instance would. For example, with raw bits
                // 9, this key 4 and v's key 1, this side holds 9^4=13 and v holds 9^1=8, and 8^4^1
                // gives 13, so they match. +0 and -0 therefore differ.
                if ((_value1 == (v._value1 ^ _secret ^ v._secret)) && (_value2 == (v._value2 ^ _secret ^ v._secret)) && (_value3 == (v._value3 ^ _secret ^ v._secret)))
                {
                    return true;
                }

                return false;
            }
            else if (obj is float)
            {
                // True only when x, y and z all equal the float.
                return Value.x == (float)obj && Value.y == (float)obj && Value.z == (float)obj;
            }
            else if (obj is Vector3)
            {
                // Uses Vector3's own == operator on the decoded value.
                return Value == (Vector3)obj;
            }

            return false;
        }
        #endregion

        #region IEquatable
        /// <summary>
        /// Explicit implementation holding the same bitwise test as Equals(object), called only
        /// through the interface.
        /// </summary>
        bool IEquatable<ProtectedVector3>.Equals(ProtectedVector3 v)
        {
            if ((_value1 == (v._value1 ^ _secret ^ v._secret)) && (_value2 == (v._value2 ^ _secret ^ v._secret)) && (_value3 == (v._value3 ^ _secret ^ v._secret)))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Operators

        #region ==, !=

        /// <summary>
        /// val1.Equals(val2) binds to Equals(object), boxing val2 into the ProtectedVector3 branch.
        /// </summary>
        public static bool operator ==(ProtectedVector3 val1, ProtectedVector3 val2)
        {
            return val1.Equals(val2);
        }

        public static bool operator !=(ProtectedVector3 val1, ProtectedVector3 val2)
        {
            return !val1.Equals(val2);
        }

        /// <summary>
        /// Compares every component with val2 through the float branch.
        /// </summary>
        public static bool operator ==(ProtectedVector3 val1, float val2)
        {
            return val1.Equals(val2);
        }


        public static bool operator !=(ProtectedVector3 val1, float val2)
        {
            return !val1.Equals(val2);
        }


        public static bool operator ==(ProtectedVector3 val1, Vector3 val2)
        {
            return val1.Equals(val2);
        }

        public static bool operator !=(ProtectedVector3 val1, Vector3 val2)
        {
            return !val1.Equals(val2);
        }

        /// <summary>
        /// Reversed operand order with the same float test.
        /// </summary>
        public static bool operator ==(float val2, ProtectedVector3 val1)
        {
            return val1.Equals(val2);
        }


        public static bool operator !=(float val2, ProtectedVector3 val1)
        {
            return !val1.Equals(val2);
        }


        /// <summary>
        /// Types other than ProtectedVector3, float and Vector3, and null, fall through
        /// Equals(object) to false.
        /// </summary>
        public static bool operator ==(ProtectedVector3 val1, object val2)
        {
            return val1.Equals(val2);
        }

        public static bool operator !=(ProtectedVector3 val1, object val2)
        {
            return !val1.Equals(val2);
        }
        #endregion


        /// <summary>
        /// The sum of the decoded vectors becomes a new instance with its own fresh key; the
        /// operands are not modified.
        /// </summary>
        public static ProtectedVector3 operator +(ProtectedVector3 f1, ProtectedVector3 f2)
        {
            return new ProtectedVector3(f1.Value + f2.Value);
        }


        /// <summary>
        /// Subtracts the decoded vectors; the result gets its own fresh key, like the sum.
        /// </summary>
        public static ProtectedVector3 operator -(ProtectedVector3 f1, ProtectedVector3 f2)
        {
            return new ProtectedVector3(f1.Value - f2.Value);
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Every conversion decodes through Value.
        /// </summary>
        public static implicit operator Vector3(ProtectedVector3 d)
        {
            return d.Value;
        }

        /// <summary>
        /// Each conversion from Vector3 draws a new key through the Vector3 constructor.
        /// </summary>
        public static implicit operator ProtectedVector3(Vector3 d)
        {
            return new ProtectedVector3(d);
        }

        #endregion

        #region Protection
        /// <summary>
        /// Safe access
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        struct InternalType
        {
            /// <summary>
            /// Both overlapping fields must be assigned; writing the float last leaves I0 holding
            /// its bit pattern.
            /// </summary>
            public InternalType(float f)
            {
                I0 = 0;
                Value = f;
            }

            public InternalType(int i)
            {
                Value = 0;
                I0 = i;
            }
            /// <summary>
            /// Safe access - float
            /// </summary>
            [FieldOffset(0)]
            internal float Value;
            /// <summary>
            /// Safe access - int
            /// </summary>
            [FieldOffset(0)]
            internal int I0;
        }
        #endregion
    }
}
