/*
 * Adds per-channel lists of IEdenLogicCommandsCallback objects on top of EdenLogic. AddCallback
 * also registers the channel with AddReference, so Parse starts accepting its frames. For each ack
 * or command, the base delegate callback fires first. Then each callback on that channel gets
 * CallbackRead, followed by CallbackAck or CallbackCommand.
 */
using System.Collections.Generic;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden
{
    public interface IEdenLogicCommandsCallback
    {
        string typeName { get; }

        void CallbackRead(uint parameterID, uint referenceID);
        void CallbackCommand(IEdenLogicFrame source, string senderCommand, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs);
        void CallbackAck(IEdenLogicFrame source, uint parameterID, uint referenceID, string strCommandType, Dictionary<string, object> jsonArgs);
    }

    public interface IEdenLogicController : IEdenLogic
    {
        void AddCallback(uint parameterID, IEdenLogicCommandsCallback callback);
        void RemoveCallback(uint parameterID, IEdenLogicCommandsCallback callback);
    }

    //////////////////////////////////////////////////
    // class EdenLogicController : EdenLogic whose channels each hand their messages to
    // IEdenLogicCommandsCallback objects (EdenLogicShellCallback, EdenLogicTimersCallback, ...)
    public class EdenLogicController : EdenLogic, IEdenLogicController
    {
        /// <summary>
        /// A channel id maps to its callbacks, in the order they were added.
        /// </summary>
        private Dictionary<uint, List<IEdenLogicCommandsCallback>> m_callbacks = new Dictionary<uint, List<IEdenLogicCommandsCallback>>();

        public EdenLogicController(TcpClientEve eve) : base(eve)
        {
        }

        public void AddCallback(uint parameterID, IEdenLogicCommandsCallback callback)
        {
            lock (m_callbacks)
            {
                if (!m_callbacks.ContainsKey(parameterID))
                {
                    m_callbacks[parameterID] = new List<IEdenLogicCommandsCallback>();
                }
                // The same callback added twice is stored twice and called twice.
                m_callbacks[parameterID].Add(callback);
            }
            AddReference(parameterID);
        }

        /// <summary>
        /// Removing a callback leaves the channel registered, so its frames are still parsed and
        /// commands wanting a return are still acknowledged.
        /// </summary>
        public void RemoveCallback(uint parameterID, IEdenLogicCommandsCallback callback)
        {
            lock (m_callbacks)
            {
                if (m_callbacks.ContainsKey(parameterID))
                {
                    m_callbacks[parameterID].Remove(callback);
                }
            }
        }

        protected override void on_ack(EdenLogicFrame source)
        {
            base.on_ack(source);
            foreach (IEdenLogicCommandsCallback callback in callbacks_of(source.parameterID))
            {
                // The mid is passed as referenceID through a uint cast, so a mid of 7 arrives as
                // 7u.
                callback.CallbackRead(source.parameterID, (uint)source.mid);
                callback.CallbackAck(source, source.parameterID, (uint)source.mid, source.command, source.args);
            }
        }

        protected override void on_command(EdenLogicFrame source)
        {
            base.on_command(source);
            foreach (IEdenLogicCommandsCallback callback in callbacks_of(source.parameterID))
            {
                callback.CallbackRead(source.parameterID, (uint)source.mid);
                callback.CallbackCommand(source, source.sender, source.parameterID, (uint)source.mid, source.command, source.args);
            }
        }

        private List<IEdenLogicCommandsCallback> callbacks_of(uint parameterID)
        {
            lock (m_callbacks)
            {
                // Returns a copy made under the lock. Callbacks can then add or remove callbacks
                // while being called, and the lock is not held during the calls.
                return m_callbacks.ContainsKey(parameterID) ? new List<IEdenLogicCommandsCallback>(m_callbacks[parameterID]) : new List<IEdenLogicCommandsCallback>();
            }
        }
    }
}
