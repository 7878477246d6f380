/*
 * Declares one field of each protected type at its default value; the class has no methods, so
 * nothing here reads or writes them.
 */
using UnityEngine;

namespace ObraTix
{
    class ProtectedTypesTest
    {
        ProtectedString test_string;
        ProtectedInt test_int;
        ProtectedUInt test_uint;
        ProtectedShort test_short;
        ProtectedChar test_char;
        ProtectedByte test_byte;
        ProtectedLong test_long;
        ProtectedBool test_bool;
        ProtectedFloat test_float;
        ProtectedVector3 test_vector3;
        ProtectedVector2 test_vector2;
        ProtectedBuffer test_buffer;
    }
}
