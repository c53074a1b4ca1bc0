using System.Collections.Generic;

// EveClient and EdenLogicCommands (namespace syvelin.Eden, no using of syvelin.Logic.Parser.Eden)
// name these two, so they live in syvelin.Eden; the parser's frame class is in syvelin.Logic.Parser.Eden.
namespace syvelin.Eden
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
