namespace syvelin.Logic.Parser.Eden
{
    /// <summary>
    /// Parses the logic messages that travel inside value frames.
    /// </summary>
    public interface IEdenLogicParser
    {
    }

    /// <summary>
    /// One logic message: the command or ack that a parser received.
    /// </summary>
    public interface IEdenLogicFrame
    {
    }
}
