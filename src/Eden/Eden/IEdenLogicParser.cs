using System.Collections.Generic;

using syvelin.Eden;

namespace syvelin.Logic.Parser.Eden
{
    /// <summary>
    /// Parses the logic messages that travel inside value frames.
    /// </summary>
    public interface IEdenLogicParser
    {
        int framesCount { get; }

        bool Parse(IFrame frame);
    }

    /// <summary>
    /// One logic message: the command or ack that a parser received.
    /// </summary>
    public interface IEdenLogicFrame
    {
        uint parameterID { get; }
        int mid { get; }
        string sender { get; }
        string command { get; }
        bool isAck { get; }
        bool wantsReturn { get; }
        Dictionary<string, object> args { get; }
    }
}
