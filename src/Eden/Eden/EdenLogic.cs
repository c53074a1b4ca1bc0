/*
 * Sends logic messages and keeps a table of the sent ones that still wait for their ack. Parse
 * accepts only CharString frames on channels registered through AddReference. It decodes them with
 * EdenLogicProtocol, and each ack clears its pending entry. A command that asks for a return is
 * acknowledged at once, then passed to the virtual on_command. The channel set and the pending
 * table each have their own lock, so these members can be called from several threads.
 */
using System;
using System.Collections.Generic;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden
{
    public interface IEdenLogic
    {
        int framesCount { get; }

        void AddReference(uint parameterID);
        void SendMessage(uint parameterID, string strCommand, string jsonArgs, bool bWantsReturn = false, string tag = "", int msExpiringFrameTime = 0);
    }

    //////////////////////////////////////////////////
    // class EdenLogic : sends logic messages on their channels and parses the ones received
    // on the registered channels (AddReference); commands and acks go to the callbacks.
    public class EdenLogic : IEdenLogic, IEdenLogicParser
    {
        public delegate void PtrOnAckCallback(IEdenLogicParser sender, IEdenLogicFrame source, UInt32 parameterID, int fid);
        public delegate void PtrOnCommandCallback(IEdenLogicParser sender, IEdenLogicFrame source, string senderCommand, UInt32 parameterID, int mid, string strCommandType, Dictionary<string, object> jsonArgs);

        public PtrOnAckCallback onAckCallback = null;
        public PtrOnCommandCallback onCommandCallback = null;

        private IEveCommands m_eve = null;
        /// <summary>
        /// Channels whose frames Parse accepts. Duplicates collapse, since this is a set.
        /// </summary>
        private HashSet<uint> m_references = new HashSet<uint>();
        // the messages sent that wait for their ack, with the time each stops waiting
        private Dictionary<int, DateTime> m_pending = new Dictionary<int, DateTime>();
        /// <summary>
        /// The last mid handed out. It is incremented under the m_pending lock, so the first
        /// message gets 1 and every message gets a distinct value.
        /// </summary>
        private int m_lastMid = 0;

        //////////////////////////////////////////////////
        // constructor
        public EdenLogic(TcpClientEve eve)
        {
            m_eve = eve;
        }

        //////////////////////////////////////////////////
        // properties

        // messages sent that still wait for their ack
        public int framesCount
        {
            get
            {
                // Drops expired entries before counting. They are collected first because a
                // Dictionary can't be changed while being enumerated. A message sent at time T
                // with 500 ms counts until T+500 ms, and one stored with DateTime.MaxValue counts
                // until acked or cleared.
                lock (m_pending)
                {
                    List<int> expired = new List<int>();
                    foreach (KeyValuePair<int, DateTime> item in m_pending)
                    {
                        if (item.Value < DateTime.Now) expired.Add(item.Key);
                    }
                    expired.ForEach(mid => m_pending.Remove(mid));
                    return m_pending.Count;
                }
            }
        }

        //////////////////////////////////////////////////
        // methods
        public void AddReference(uint parameterID)
        {
            lock (m_references)
            {
                m_references.Add(parameterID);
            }
        }

        public void ClearAllParameters()
        {
            lock (m_references)
            {
                m_references.Clear();
            }
        }

        public void ClearAllMessages()
        {
            lock (m_pending)
            {
                m_pending.Clear();
            }
        }

        public void SendMessage(uint parameterID, string strCommand, string jsonArgs, bool bWantsReturn = false, string tag = "", int msExpiringFrameTime = 0)
        {
            int mid;
            lock (m_pending)
            {
                // Every message takes a mid, but only those wanting a return are tracked. An
                // msExpiringFrameTime of 0 or less stores MaxValue, so that entry never expires on
                // its own.
                mid = ++m_lastMid;
                if (bWantsReturn)
                {
                    m_pending[mid] = msExpiringFrameTime > 0 ? DateTime.Now.AddMilliseconds(msExpiringFrameTime) : DateTime.MaxValue;
                }
            }
            // The send happens after the lock is released, so the network call never holds
            // m_pending.
            m_eve.SendParameterValueAsString(parameterID, EdenLogicProtocol.ToCommand(EdenLogicProtocol.name, mid, strCommand, jsonArgs, bWantsReturn));
        }

        // true when the frame held a logic message for a registered channel
        public bool Parse(IFrame frame)
        {
            // Non-string frames can't carry logic messages and are refused before the channel
            // lookup.
            if (frame.typeValue != EValue.CharString)
            {
                return false;
            }
            lock (m_references)
            {
                if (!m_references.Contains(frame.parameterID)) return false;
            }

            EdenLogicFrame source = EdenLogicProtocol.Parse(frame.parameterID, frame.GetAsString());
            if (source == null)
            {
                return false;
            }

            // An ack whose mid is not pending removes nothing but is still reported to on_ack.
            if (source.isAck)
            {
                lock (m_pending)
                {
                    m_pending.Remove(source.mid);
                }
                on_ack(source);
            }
            else
            {
                if (source.wantsReturn)
                {
                    // The ack echoes the mid and command with empty args, and is sent before
                    // on_command runs.
                    m_eve.SendParameterValueAsString(source.parameterID, EdenLogicProtocol.ToAck(EdenLogicProtocol.name, source.mid, source.command, "{}"));
                }
                on_command(source);
            }
            return true;
        }

        /// <summary>
        /// Virtual so EdenLogicController can add its per-channel dispatch after this callback.
        /// </summary>
        protected virtual void on_ack(EdenLogicFrame source)
        {
            if (onAckCallback != null)
            {
                onAckCallback(this, source, source.parameterID, source.mid);
            }
        }

        protected virtual void on_command(EdenLogicFrame source)
        {
            if (onCommandCallback != null)
            {
                onCommandCallback(this, source, source.sender, source.parameterID, source.mid, source.command, source.args);
            }
        }
    }
}
