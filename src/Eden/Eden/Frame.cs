/*
 * Holds one Eden frame: a parameter id, a scope, a value type and the value bytes. The From*
 * factories encode typed values. The GetAs* methods convert between types, and the uchar, int,
 * float and string conversions funnel through one another. ToBytes writes the wire layout, and
 * Read parses it back from a stream, returning null at end of stream and throwing on an
 * out-of-range length.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace syvelin.Eden
{
    //////////////////////////////////////////////////
    // class Frame
    //
    // The Eden wire frame, the same both ways (client and server):
    //   int32  length of what follows (little endian)
    //   uint32 parameter id
    //   byte   scope      (EProtocolDataFrameScope)
    //   byte   type value (EValue)
    //   bytes  value      (UChar: 1, Int: 4, Float: 4, CharString: UTF-8, Array: raw, Unknown: none)
    // A Request without value queries the parameter, a Request with a value sets it; the server
    // answers a query with a Response and sends each value set to every client as Physical.
    // Login, configuration download and logic messages travel in the same frames (see ProtocolParameterID).
    public class Frame : IFrame
    {
        /// <summary>
        /// 16 × 1024 × 1024 = 16,777,216 bytes. Read rejects a length above this before allocating.
        /// </summary>
        public const int MAX_FRAME_SIZE = 16 * 1024 * 1024;

        private uint m_parameterID = 0;
        private EProtocolDataFrameScope m_scope = EProtocolDataFrameScope.Unknown;
        private EValue m_typeValue = EValue.Unknown;
        private byte[] m_value = new byte[0];

        //////////////////////////////////////////////////
        // constructor
        public Frame(uint parameterID, EProtocolDataFrameScope scope, EValue typeValue, byte[] value)
        {
            m_parameterID = parameterID;
            m_scope = scope;
            m_typeValue = typeValue;
            // A null value becomes an empty array, so the length arithmetic and copies never meet
            // null.
            m_value = value ?? new byte[0];
        }

        public static Frame FromUChar(uint parameterID, EProtocolDataFrameScope scope, byte value)
        {
            return new Frame(parameterID, scope, EValue.UChar, new byte[] { value });
        }

        public static Frame FromInt(uint parameterID, EProtocolDataFrameScope scope, int value)
        {
            // BitConverter writes in the host's byte order, as given by
            // BitConverter.IsLittleEndian.
            return new Frame(parameterID, scope, EValue.Int, BitConverter.GetBytes(value));
        }

        public static Frame FromFloat(uint parameterID, EProtocolDataFrameScope scope, float value)
        {
            return new Frame(parameterID, scope, EValue.Float, BitConverter.GetBytes(value));
        }

        public static Frame FromString(uint parameterID, EProtocolDataFrameScope scope, string value)
        {
            return new Frame(parameterID, scope, EValue.CharString, Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        public static Frame FromArray(uint parameterID, EProtocolDataFrameScope scope, byte[] value)
        {
            return new Frame(parameterID, scope, EValue.Array, value);
        }

        //////////////////////////////////////////////////
        // properties
        public uint parameterID { get { return m_parameterID; } }
        public EProtocolDataFrameScope scope { get { return m_scope; } }
        public EValue typeValue { get { return m_typeValue; } }
        /// <summary>
        /// False only for Unknown. An empty CharString still has a value.
        /// </summary>
        public bool hasValue { get { return m_typeValue != EValue.Unknown; } }

        //////////////////////////////////////////////////
        // values
        public byte GetAsUChar()
        {
            // Narrowing truncates: Int 300 gives 44, and Float 3.7 gives 3. A string is parsed
            // with invariant culture, so "256" throws.
            switch (m_typeValue)
            {
                case EValue.UChar: return m_value[0];
                case EValue.Int: return (byte)GetAsInt();
                case EValue.Float: return (byte)GetAsFloat();
                case EValue.CharString: return byte.Parse(GetAsString(), CultureInfo.InvariantCulture);
                default: throw new syvelinException(EError.Failed, "Frame " + m_parameterID + " has no UChar value");
            }
        }

        public int GetAsInt()
        {
            switch (m_typeValue)
            {
                case EValue.UChar: return m_value[0];
                // Reads the first four bytes in host byte order.
                case EValue.Int: return BitConverter.ToInt32(m_value, 0);
                case EValue.Float: return (int)GetAsFloat();
                case EValue.CharString: return int.Parse(GetAsString(), CultureInfo.InvariantCulture);
                default: throw new syvelinException(EError.Failed, "Frame " + m_parameterID + " has no Int value");
            }
        }

        public uint GetAsUInt()
        {
            // The Int bits are reinterpreted, so -1 gives 4294967295. Other types go through
            // GetAsInt.
            return m_typeValue == EValue.Int ? BitConverter.ToUInt32(m_value, 0) : (uint)GetAsInt();
        }

        public float GetAsFloat()
        {
            switch (m_typeValue)
            {
                case EValue.Float: return BitConverter.ToSingle(m_value, 0);
                case EValue.UChar:
                case EValue.Int: return GetAsInt();
                case EValue.CharString: return float.Parse(GetAsString(), CultureInfo.InvariantCulture);
                default: throw new syvelinException(EError.Failed, "Frame " + m_parameterID + " has no Float value");
            }
        }

        public string GetAsString()
        {
            switch (m_typeValue)
            {
                // An Array becomes Base64, so {1,2,3} gives "AQID". Unknown gives "".
                case EValue.CharString: return Encoding.UTF8.GetString(m_value);
                case EValue.UChar:
                case EValue.Int: return GetAsInt().ToString(CultureInfo.InvariantCulture);
                case EValue.Float: return GetAsFloat().ToString(CultureInfo.InvariantCulture);
                case EValue.Array: return Convert.ToBase64String(m_value);
                default: return string.Empty;
            }
        }

        public byte[] GetAsArray()
        {
            return m_value;
        }

        public string Dump(int maxBytes)
        {
            // Shows at most maxBytes as hex. A 3-byte value {1,2,3} with maxBytes 2 gives
            // "01-02...".
            int count = Math.Min(maxBytes, m_value.Length);
            return string.Format("[{0}][{1}][{2}][{3}]{4}{5}", m_parameterID, m_scope, m_typeValue, m_value.Length,
                BitConverter.ToString(m_value, 0, count), count < m_value.Length ? "..." : string.Empty);
        }

        public override string ToString()
        {
            return string.Format("[{0}][{1}][{2}]{3}", m_parameterID, m_scope, m_typeValue,
                m_typeValue == EValue.Array ? "(" + m_value.Length + " bytes)" : GetAsString());
        }

        //////////////////////////////////////////////////
        // wire
        public byte[] ToBytes()
        {
            // 10 header bytes: 4 for the length, 4 for the id, then the scope and type bytes. The
            // length field counts only what follows it, so a UChar frame is 11 bytes with length
            // 7.
            byte[] buffer = new byte[10 + m_value.Length];
            BitConverter.GetBytes(6 + m_value.Length).CopyTo(buffer, 0);
            BitConverter.GetBytes(m_parameterID).CopyTo(buffer, 4);
            buffer[8] = (byte)m_scope;
            buffer[9] = (byte)m_typeValue;
            m_value.CopyTo(buffer, 10);
            return buffer;
        }

        // returns null when the stream ends
        public static Frame Read(Stream stream)
        {
            byte[] header = new byte[4];
            // With throwOnEndOfStream false, ReadAtLeast returns fewer bytes only when the stream
            // ends, so a short read means end of stream.
            if (stream.ReadAtLeast(header, header.Length, false) < header.Length)
            {
                return null;
            }

            int length = BitConverter.ToInt32(header, 0);
            // Below 6 there is no room for the id, scope and type bytes.
            if (length < 6 || length > MAX_FRAME_SIZE)
            {
                throw new syvelinException(EError.Failed, "Invalid frame length " + length);
            }

            byte[] body = new byte[length];
            if (stream.ReadAtLeast(body, body.Length, false) < body.Length)
            {
                return null;
            }

            // The value is whatever follows the 6-byte id, scope and type.
            byte[] value = new byte[length - 6];
            Buffer.BlockCopy(body, 6, value, 0, value.Length);
            return new Frame(BitConverter.ToUInt32(body, 0), (EProtocolDataFrameScope)body[4], (EValue)body[5], value);
        }
    }
}
