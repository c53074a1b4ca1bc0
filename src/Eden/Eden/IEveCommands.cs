/*
 * Declares the requests a client can send. Each Query method asks the server for one value,
 * identified by a parameter ID, and each SendParameterValueAs method writes one typed value to a
 * parameter. Answers are not returned here; they arrive later as frames. isReady tells whether a
 * command can be sent.
 */
namespace syvelin.Eden
{
    //////////////////////////////////////////////////
    // The queries and values a client sends to the Eden server
    public interface IEveCommands
    {
        bool isReady { get; }

        void QueryServerSerial();
        void QueryClientLevel();
        void QueryServerTimeStamp();
        void QueryDbMd5();
        void QueryServerVersion();
        void QueryServerLicenseID();
        void QueryParameterValue(uint parameterID);
        void QueryDownloadConfiguration(string strLocalFile, string strClientMd5);

        void SendParameterValueAsByte(uint parameterID, byte value);
        void SendParameterValueAsUint(uint parameterID, uint value);
        void SendParameterValueAsFloat(uint parameterID, float value);
        void SendParameterValueAsString(uint parameterID, string value);
        void SendParameterValueAsArray(uint parameterID, byte[] value);
    }
}
