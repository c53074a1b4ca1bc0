/*
 * Defines command type strings for the Eden logic layer and three adapters that implement
 * IEdenLogicCommandsCallback by forwarding each callback to an optional delegate. A caller assigns
 * the delegates it needs. Each CallbackRead, CallbackCommand or CallbackAck call is then passed
 * unchanged to the matching delegate, or dropped when none is set. The adapters differ in their
 * typeName string; in addition, the shell adapter stores a uid and ignores reads.
 */
using System.Collections.Generic;
using fastJSON;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
    /// <summary>
    /// These are const, so their values are copied into any assembly that references them, and
    /// changing one requires rebuilding those callers.
    /// </summary>
    public class EdenLogicCommands {
        public const string TimerGet          = "timer_get";
        public const string TimerSet          = "timer_set";
        public const string TimerGetAll       = "timer_getall";
        public const string NavigatorChange   = "navigator_change";
        public const string RemoteScenarioSet = "remotescenario_set";
        public const string RemoteScenarioValueGet = "remotescenario_value_get";
        public const string RemoteScenarioValueSet = "remotescenario_value_set";
    }

    /// <summary>
    /// Forwards commands and acknowledgements to its delegates but has no read delegate.
    /// CallbackRead has an empty body, so read notifications passed to this adapter are discarded.
    /// </summary>
    public class EdenLogicShellCallback : IEdenLogicCommandsCallback {
        public delegate void                  PtrOnAckCallback(IEdenLogicFrame source, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs);
        public delegate void                  PtrOnCommandCallback(IEdenLogicFrame source, string senderCommand, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs);
        private uint                          m_uid;
        private PtrOnCommandCallback          m_onCommandCallback;
        private PtrOnAckCallback              m_onAckCallback;

        /// <summary>
        /// The parameter ID given here is exposed unchanged as uid, and nothing in this class
        /// changes it afterwards.
        /// </summary>
        public EdenLogicShellCallback(uint parameterID) {
            m_uid = parameterID;
        }

        public uint                           uid {
            get {
                return m_uid;
            }
        }

        public string                         typeName {
            get {
                return "EdenLogicShellCallback";
            }
        }

        public void                           CallbackRead(uint parameterID, uint referenceID) {
        }

        public PtrOnCommandCallback           onCommandCallback {
            get {
                return m_onCommandCallback;
            }
            set {
                m_onCommandCallback = value;
            }
        }

        /// <summary>
        /// Arguments, including the jsonArgs dictionary, are passed on as the same references, so
        /// the delegate sees and may modify the caller's dictionary.
        /// </summary>
        public void                           CallbackCommand(IEdenLogicFrame source, string senderCommand, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs) {
            if (m_onCommandCallback != null) {
                m_onCommandCallback(source, senderCommand, parameterID, referenceID, strCommandType, jsonArgs);
            }
        }

        public PtrOnAckCallback               onAckCallback {
            get {
                return m_onAckCallback;
            }
            set {
                m_onAckCallback = value;
            }
        }

        public void                           CallbackAck(IEdenLogicFrame source, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs) {
            if (m_onAckCallback != null) {
                m_onAckCallback(source, parameterID, referenceID, strCommandType, jsonArgs);
            }
        }
    }

    /// <summary>
    /// Forwards reads, commands and acknowledgements to three independent delegates. Setting one
    /// does not affect the others, and a null delegate silently drops that kind of call. Its
    /// delegate types are nested here, so they are distinct from the same-shaped types in the other
    /// adapters and cannot be assigned across classes without wrapping.
    /// </summary>
    public class EdenLogicGeneralCallback : IEdenLogicCommandsCallback {
        public delegate void                  PtrOnReadCallback(uint parameterID, uint referenceID);
        public delegate void                  PtrOnAckCallback(IEdenLogicFrame source, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs);
        public delegate void                  PtrOnCommandCallback(IEdenLogicFrame source, string senderCommand, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs);
        private PtrOnReadCallback             m_onReadCallback;
        private PtrOnCommandCallback          m_onCommandCallback;
        private PtrOnAckCallback              m_onAckCallback;

        public EdenLogicGeneralCallback() {
        }

        public string                         typeName {
            get {
                return "EdenLogicGeneralCallback";
            }
        }

        public PtrOnReadCallback              onReadCallback {
            get {
                return m_onReadCallback;
            }
            set {
                m_onReadCallback = value;
            }
        }

        public void                           CallbackRead(uint parameterID, uint referenceID) {
            if (m_onReadCallback != null) {
                m_onReadCallback(parameterID, referenceID);
            }
        }

        public PtrOnCommandCallback           onCommandCallback {
            get {
                return m_onCommandCallback;
            }
            set {
                m_onCommandCallback = value;
            }
        }

        public void                           CallbackCommand(IEdenLogicFrame source, string senderCommand, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs) {
            if (m_onCommandCallback != null) {
                m_onCommandCallback(source, senderCommand, parameterID, referenceID, strCommandType, jsonArgs);
            }
        }

        public PtrOnAckCallback               onAckCallback {
            get {
                return m_onAckCallback;
            }
            set {
                m_onAckCallback = value;
            }
        }

        public void                           CallbackAck(IEdenLogicFrame source, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs) {
            if (m_onAckCallback != null) {
                m_onAckCallback(source, parameterID, referenceID, strCommandType, jsonArgs);
            }
        }
    }

    /// <summary>
    /// Has the same forwarding behaviour as EdenLogicGeneralCallback, with its own nested delegate
    /// types and its own typeName, so a timer handler can be told apart from a general one by that
    /// name.
    /// </summary>
    public class EdenLogicTimersCallback : IEdenLogicCommandsCallback {
        public delegate void                  PtrOnReadCallback(uint parameterID, uint referenceID);
        public delegate void                  PtrOnAckCallback(IEdenLogicFrame source, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs);
        public delegate void                  PtrOnCommandCallback(IEdenLogicFrame source, string senderCommand, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs);
        private PtrOnReadCallback             m_onReadCallback;
        private PtrOnCommandCallback          m_onCommandCallback;
        private PtrOnAckCallback              m_onAckCallback;

        public EdenLogicTimersCallback() {
        }

        public string                         typeName {
            get {
                return "EdenLogicTimersCallback";
            }
        }

        public PtrOnReadCallback              onReadCallback {
            get {
                return m_onReadCallback;
            }
            set {
                m_onReadCallback = value;
            }
        }

        /// <summary>
        /// Passes both IDs straight through; no filtering by parameter ID happens here.
        /// </summary>
        public void                           CallbackRead(uint parameterID, uint referenceID) {
            if (m_onReadCallback != null) {
                m_onReadCallback(parameterID, referenceID);
            }
        }

        public PtrOnCommandCallback           onCommandCallback {
            get {
                return m_onCommandCallback;
            }
            set {
                m_onCommandCallback = value;
            }
        }

        public void                           CallbackCommand(IEdenLogicFrame source, string senderCommand, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs) {
            if (m_onCommandCallback != null) {
                m_onCommandCallback(source, senderCommand, parameterID, referenceID, strCommandType, jsonArgs);
            }
        }

        public PtrOnAckCallback               onAckCallback {
            get {
                return m_onAckCallback;
            }
            set {
                m_onAckCallback = value;
            }
        }

        public void                           CallbackAck(IEdenLogicFrame source, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs) {
            if (m_onAckCallback != null) {
                m_onAckCallback(source, parameterID, referenceID, strCommandType, jsonArgs);
            }
        }
    }
}
