/*
 * Turns logic messages into JSON text for sending and parses received text back into
 * EdenLogicFrame objects. ToCommand and ToAck build the text by concatenation. Parse checks that
 * the required keys are present and reads whichever of mid or ack is there.
 */
using System.Collections.Generic;
using System.Globalization;
using syvelin.Eden;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden
{
    //////////////////////////////////////////////////
    // class EdenLogicProtocol
    //
    // A logic message is the CharString value of a frame on its channel (the parameter id of a
    // remote scenario, a week timer or the shell):
    //   command: {"src":"user@everemote","mid":7,"cmd":"timer_get","ret":1,"args":{...}}
    //   ack:     {"src":"server","ack":7,"cmd":"timer_get","args":{...}}
    public static class EdenLogicProtocol
    {
        /// <summary>
        /// The src of every message EdenLogic sends and acknowledges.
        /// </summary>
        public static string name = "eve@everemote";

        /// <summary>
        /// src and cmd are JSON-encoded with fastJSON, while jsonArgs is inserted as is and so must
        /// already be JSON, with null or empty becoming {}. For example, ("a", 7, "timer_get",
        /// null, true) gives {"src":"a","mid":7,"cmd":"timer_get","ret":1,"args":{}}.
        /// </summary>
        public static string ToCommand(string strSource, int mid, string strCommand, string jsonArgs, bool wantsReturn)
        {
            return "{\"src\":" + fastJSON.JSON.ToJSON(strSource) + ",\"mid\":" + mid.ToString(CultureInfo.InvariantCulture) +
                ",\"cmd\":" + fastJSON.JSON.ToJSON(strCommand) + ",\"ret\":" + (wantsReturn ? "1" : "0") +
                ",\"args\":" + (string.IsNullOrEmpty(jsonArgs) ? "{}" : jsonArgs) + "}";
        }

        /// <summary>
        /// An ack carries the original mid under "ack" and has no "ret".
        /// </summary>
        public static string ToAck(string strSource, int mid, string strCommand, string jsonArgs)
        {
            return "{\"src\":" + fastJSON.JSON.ToJSON(strSource) + ",\"ack\":" + mid.ToString(CultureInfo.InvariantCulture) +
                ",\"cmd\":" + fastJSON.JSON.ToJSON(strCommand) + ",\"args\":" + (string.IsNullOrEmpty(jsonArgs) ? "{}" : jsonArgs) + "}";
        }

        // null when the text is not a logic message
        public static EdenLogicFrame Parse(uint parameterID, string strText)
        {
            // Text that doesn't start with '{' is rejected before any JSON parsing.
            if (string.IsNullOrEmpty(strText) || strText[0] != '{')
            {
                return null;
            }

            Dictionary<string, object> json = syvelinJson.Parse(strText);
            // src and cmd are required, along with at least one of mid or ack.
            if (json == null || !json.ContainsKey("src") || !json.ContainsKey("cmd") || !(json.ContainsKey("mid") || json.ContainsKey("ack")))
            {
                return null;
            }

            // When both keys are present, "ack" wins and the message counts as an ack. A mid or
            // ack that isn't integer text makes int.Parse throw rather than return null. ret
            // counts only when its text is exactly "1". Missing or null args become an empty
            // dictionary.
            bool isAck = json.ContainsKey("ack");
            return new EdenLogicFrame(parameterID,
                int.Parse(syvelinJson.GetValueAsString(isAck ? json["ack"] : json["mid"]), CultureInfo.InvariantCulture),
                syvelinJson.GetValueAsString(json["src"]),
                syvelinJson.GetValueAsString(json["cmd"]),
                isAck,
                json.ContainsKey("ret") && syvelinJson.GetValueAsString(json["ret"]) == "1",
                json.ContainsKey("args") ? (syvelinJson.GetNode(json["args"]) ?? new Dictionary<string, object>()) : new Dictionary<string, object>(),
                strText);
        }
    }
}

namespace syvelin.Logic.Parser.Eden
{
    //////////////////////////////////////////////////
    // class EdenLogicFrame
    public class EdenLogicFrame : IEdenLogicFrame
    {
        /// <summary>
        /// The raw received text, kept only for ToString.
        /// </summary>
        private string m_text;

        public EdenLogicFrame(uint parameterID, int mid, string sender, string command, bool isAck, bool wantsReturn, Dictionary<string, object> args, string text)
        {
            this.parameterID = parameterID;
            this.mid = mid;
            this.sender = sender;
            this.command = command;
            this.isAck = isAck;
            this.wantsReturn = wantsReturn;
            this.args = args;
            m_text = text;
        }

        public uint parameterID { get; private set; }
        public int mid { get; private set; }
        public string sender { get; private set; }
        public string command { get; private set; }
        public bool isAck { get; private set; }
        public bool wantsReturn { get; private set; }
        public Dictionary<string, object> args { get; private set; }

        public override string ToString()
        {
            return "[" + parameterID + "]" + m_text;
        }
    }
}
