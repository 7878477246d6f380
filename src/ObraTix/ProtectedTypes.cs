using System;

namespace ObraTix
{
    // The protected types below are only declared as fields by ProtectedTypesTest; nothing in the
    // game stores a value in them, so they hold no value.

    /// <summary>
    /// Protected UInt - declared only.
    /// </summary>
    [Serializable]
    public struct ProtectedUInt { }

    /// <summary>
    /// Protected Short - declared only.
    /// </summary>
    [Serializable]
    public struct ProtectedShort { }

    /// <summary>
    /// Protected Char - declared only.
    /// </summary>
    [Serializable]
    public struct ProtectedChar { }

    /// <summary>
    /// Protected Byte - declared only.
    /// </summary>
    [Serializable]
    public struct ProtectedByte { }

    /// <summary>
    /// Protected Long - declared only.
    /// </summary>
    [Serializable]
    public struct ProtectedLong { }

    /// <summary>
    /// Protected Float - declared only.
    /// </summary>
    [Serializable]
    public struct ProtectedFloat { }

    /// <summary>
    /// Protected Buffer - declared only.
    /// </summary>
    [Serializable]
    public struct ProtectedBuffer { }
}
