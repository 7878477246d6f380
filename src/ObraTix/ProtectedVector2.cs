/*
 * Keeps a Vector2 as two ints, each the raw bits of one float component XORed with a per-instance
 * random key, so the stored fields never hold the plain floats. The nested InternalType overlays a
 * float and an int on the same four bytes to move between a float and its bits. Reading Value XORs
 * the key back out and reinterprets the bits; writing Value masks the new bits with the current
 * key. Equality, hashing, formatting, arithmetic and the implicit conversions all go through Value
 * or the masked ints, and Dispose zeroes the key and components.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace ObraTix
{
    /// <summary>
    /// Protected Vector2 - type for vectors where the in-memory encryption is desirable.
    /// </summary>
    [Serializable]
    public struct ProtectedVector2 : IDisposable, IEquatable<ProtectedVector2>
    {
        #region Variables

        #pragma warning disable 0414

        /// <summary>
        /// The x component's float bits XORed with _secret; _value2 holds y the same way.
        /// </summary>
        [SerializeField, HideInInspector]
        int _value1;
        [SerializeField, HideInInspector]
        int _value2;

        /// <summary>
        /// Per-instance key. It is serialized with the masked components, so a deserialized value
        /// still decodes. A default-initialized struct has key 0 and both fields 0, which decodes
        /// to (0, 0).
        /// </summary>
        [SerializeField, HideInInspector]
        int _secret;

        #pragma warning restore 0414

        #region ctor

        /// <summary>
        /// Both components get the same float under one freshly drawn key; with the default 0 the
        /// float bits are 0, so each field equals the key itself.
        /// </summary>
        internal ProtectedVector2(float value = 0)
        {
            _secret = Random.Next();
            _value1 = new InternalType(value).I0 ^ _secret;
            _value2 = new InternalType(value).I0 ^ _secret;
        }

        internal ProtectedVector2(float x, float y, float z)
        {
            _secret = Random.Next();
            _value1 = new InternalType(x).I0 ^ _secret;
            _value2 = new InternalType(y).I0 ^ _secret;
        }

        /// <summary>
        /// The implicit conversion from Vector2 and the + and - operators use this constructor, so
        /// each of their results gets a newly drawn key.
        /// </summary>
        internal ProtectedVector2(Vector2 value)
        {
            _secret = Random.Next();
            _value1 = new InternalType(value.x).I0 ^ _secret;
            _value2 = new InternalType(value.y).I0 ^ _secret;
        }

        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Clear memory of protected variable
        /// </summary>
        public void Dispose()
        {
            // After this call the key and both fields are 0, which still decodes to (0, 0).
            // Because this is a struct, calling Dispose on a copy, such as a local taken from a
            // field, clears only that copy.
            _secret = 0;
            
            _value1 = 0;
            _value2 = 0;
        }

        #endregion

        #region Property
        internal Vector2 Value
        {
            get
            {
                // XOR with the key restores the raw bits, and the int constructor of InternalType
                // reinterprets them as the float.
                return new Vector2(new InternalType(_value1 ^ _secret).Value, new InternalType(_value2 ^ _secret).Value);
            }

            // Reuses the existing key rather than drawing a new one, so both fields stay under the
            // same _secret.
            set
            {
                _value1 = new InternalType(value.x).I0 ^ _secret;
                _value2 = new InternalType(value.y).I0 ^ _secret;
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

        public override int GetHashCode()
        {
            // The hash comes from the decoded vector, so it does not depend on the key; values
            // with identical bits hash alike.
            return Value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is ProtectedVector2)
            {
                ProtectedVector2 v = (ProtectedVector2)obj;

                // Compares bits without decoding either value: v._value1 ^ v._secret is v's raw
                // bits, and XOR with this key re-masks them. For example, with raw bits 5 on both
                // sides, key 3 here and key 6 in v, this side holds 5^3=6 and v holds 5^6=3, and
                // 3^3^6 gives 6, a match. Because the test is bitwise, +0 and -0 compare unequal.
                if ((_value1 == (v._value1 ^ _secret ^ v._secret)) && (_value2 == (v._value2 ^ _secret ^ v._secret)))
                {
                    return true;
                }

                return false;
            }
            else if (obj is float)
            {
                // A float matches only when both decoded components equal it.
                return Value.x == (float)obj && Value.y == (float)obj;
            }
            else if (obj is Vector2)
            {
                // Compares the decoded vector with the Vector2 through Vector2's == operator.
                return Value == (Vector2)obj;
            }

            return false;
        }
        #endregion

        #region IEquatable
        /// <summary>
        /// The same bitwise test as Equals(object), reached through the interface without boxing.
        /// </summary>
        bool IEquatable<ProtectedVector2>.Equals(ProtectedVector2 v)
        {
            if ((_value1 == (v._value1 ^ _secret ^ v._secret)) && (_value2 == (v._value2 ^ _secret ^ v._secret)))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Operators

        #region ==, !=

        public static bool operator ==(ProtectedVector2 val1, ProtectedVector2 val2)
        {
            // Overload resolution picks the public Equals(object), so val2 is boxed and takes the
            // bitwise branch.
            return val1.Equals(val2);
        }

        public static bool operator !=(ProtectedVector2 val1, ProtectedVector2 val2)
        {
            return !val1.Equals(val2);
        }

        /// <summary>
        /// Goes to the float branch: true only when both components equal val2.
        /// </summary>
        public static bool operator ==(ProtectedVector2 val1, float val2)
        {
            return val1.Equals(val2);
        }


        public static bool operator !=(ProtectedVector2 val1, float val2)
        {
            return !val1.Equals(val2);
        }


        public static bool operator ==(ProtectedVector2 val1, Vector2 val2)
        {
            return val1.Equals(val2);
        }

        public static bool operator !=(ProtectedVector2 val1, Vector2 val2)
        {
            return !val1.Equals(val2);
        }

        /// <summary>
        /// Reversed operand order with the same float test as the overload above.
        /// </summary>
        public static bool operator ==(float val2, ProtectedVector2 val1)
        {
            return val1.Equals(val2);
        }


        public static bool operator !=(float val2, ProtectedVector2 val1)
        {
            return !val1.Equals(val2);
        }


        /// <summary>
        /// Any other operand goes through Equals(object), so anything other than ProtectedVector2,
        /// float or Vector2, including null, compares unequal.
        /// </summary>
        public static bool operator ==(ProtectedVector2 val1, object val2)
        {
            return val1.Equals(val2);
        }

        public static bool operator !=(ProtectedVector2 val1, object val2)
        {
            return !val1.Equals(val2);
        }
        #endregion


        /// <summary>
        /// Adds the decoded vectors and wraps the sum in a new instance with a fresh key; neither
        /// operand changes.
        /// </summary>
        public static ProtectedVector2 operator +(ProtectedVector2 f1, ProtectedVector2 f2)
        {
            return new ProtectedVector2(f1.Value + f2.Value);
        }


        public static ProtectedVector2 operator -(ProtectedVector2 f1, ProtectedVector2 f2)
        {
            return new ProtectedVector2(f1.Value - f2.Value);
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Each conversion decodes afresh through Value.
        /// </summary>
        public static implicit operator Vector2(ProtectedVector2 d)
        {
            return d.Value;
        }

        public static implicit operator ProtectedVector2(Vector2 d)
        {
            return new ProtectedVector2(d);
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
            /// A struct constructor must assign every field; both fields share offset 0, so the
            /// later float write wins and I0 ends up holding that float's IEEE 754 bits.
            /// </summary>
            public InternalType(float f)
            {
                I0 = 0;
                Value = f;
            }

            /// <summary>
            /// Mirror of the float constructor: the int is written last, so Value reads those bits
            /// as a float.
            /// </summary>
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
