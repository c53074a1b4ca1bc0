/*
 * Describes a received value frame: its parameter ID, its role, and the type of its payload. The
 * role is a Request, a Response, or a Physical change pushed by the server. It has one accessor
 * for each payload type, and Dump gives text limited to maxBytes.
 */
namespace syvelin.Eden
{
    public enum EProtocolDataFrameScope
    {
        Unknown,
        Physical,
        Request,
        Response
    }

    public enum EValue
    {
        Unknown,
        UChar,
        Int,
        Float,
        CharString,
        Array
    }

    /// <summary>
    /// A parameter value frame received from the server.
    /// </summary>
    public interface IFrame
    {
        uint parameterID { get; }
        EProtocolDataFrameScope scope { get; }
        EValue typeValue { get; }

        byte GetAsUChar();
        int GetAsInt();
        uint GetAsUInt();
        float GetAsFloat();
        string GetAsString();
        byte[] GetAsArray();
        string Dump(int maxBytes);
    }
}
