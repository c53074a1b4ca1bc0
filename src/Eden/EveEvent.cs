/*
 * Defines the event objects handed to consumers, each stamped with its kind and creation time.
 * IEveEvent exposes one accessor per concrete kind; the base class returns null from all of them,
 * and each subclass overrides only its own to return itself. A consumer can therefore test, say,
 * ev.eventFound != null instead of casting, or switch on eType, which carries the same distinction
 * as an enum. EveSearch produces EveEventFound objects for its queue; the other kinds carry client
 * states, errors, frames and download progress.
 */
using System;

namespace syvelin.Eden
{
    public interface IEveEvent
    {
        /// <summary>
        /// Kind fixed at construction; each subclass passes its own value to the base constructor.
        /// </summary>
        EveEvent.EType eType { get; }
        /// <summary>
        /// Local wall-clock time (DateTime.Now) taken when the event object is built, not when it
        /// is dequeued or handled.
        /// </summary>
        DateTime dateTime { get; }

        /// <summary>
        /// Each of these returns the object itself when it is of that kind and null otherwise.
        /// </summary>
        EveEventCompleted eventCompleted { get; }
        EveEventError eventError { get; }
        EveEventFrame eventFrame { get; }
        EveEventDownloadConfiguration eventDownloadConfiguration { get; }
        EveEventReconnect eventReconnect { get; }
        EveEventFound eventFound { get; }
    }

    public class EveEvent : IEveEvent
    {
        /// <summary>
        /// UnKnown is 0, so it is also the default of an unset EType; the rest follow as 1 to 6 in
        /// declaration order.
        /// </summary>
        public enum EType
        {
            UnKnown = 0,
            Completed, 
            Error, 
            Frame, 
            DownloadConfiguration, 
            Reconnect,
            Found
        }

        EType m_eType = EType.UnKnown;
        DateTime m_dateTime = DateTime.Now;

        public EveEvent(EType eType)
        {
            m_eType = eType;
            m_dateTime = DateTime.Now;
        }
        /// <summary>
        /// Virtual, but no subclass here overrides eType or dateTime; only the typed accessors
        /// below are overridden.
        /// </summary>
        public virtual EType eType { get { return m_eType; } }
        public virtual DateTime dateTime { get { return m_dateTime; } }

        /// <summary>
        /// All typed accessors return null here, so a plain EveEvent answers null to every one of
        /// them.
        /// </summary>
        public virtual EveEventCompleted eventCompleted { get { return null; } }
        public virtual EveEventError eventError { get { return null; } }
        public virtual EveEventFrame eventFrame { get { return null; } }
        public virtual EveEventDownloadConfiguration eventDownloadConfiguration { get { return null; } }
        public virtual EveEventReconnect eventReconnect { get { return null; } }
        public virtual EveEventFound eventFound { get { return null; } }

        public override string ToString()
        {
            // Produces "[time][kind]"; every subclass's ToString begins with this header and then
            // appends its own fields.
            return string.Format("[{0}][{1}]", m_dateTime, m_eType);
        }
    }

    public class EveEventCompleted : EveEvent
    {
        /// <summary>
        /// Client state reported on completion, plus an untyped payload whose meaning depends on
        /// whoever raised the event.
        /// </summary>
        TcpClient.EState m_eState;
        object m_oData = null;

        public EveEventCompleted(TcpClient.EState eState, object data)
            : base(EType.Completed)
        {
            m_eState = eState;
            m_oData = data;
        }

        public override EveEventCompleted eventCompleted { get { return this; } }
        public override EveEventError eventError { get { return null; } }
        public override EveEventFrame eventFrame { get { return null; } }
        public override EveEventDownloadConfiguration eventDownloadConfiguration { get { return null; } }
        public override EveEventReconnect eventReconnect { get { return null; } }
        public override EveEventFound eventFound { get { return null; } }

        public TcpClient.EState eState { get { return m_eState; } }
        public object data { get { return m_oData; } }

        public override string ToString()
        {
            // A null payload formats as an empty pair of brackets, since string.Format writes null
            // arguments as empty text.
            return string.Format("{0}[{1}][{2}]", base.ToString(), m_eState, m_oData);
        }
    }

    public class EveEventError : EveEvent
    {
        /// <summary>
        /// Kept separately from the inherited eType, which is always Error here; this one is the
        /// client's own type enum.
        /// </summary>
        TcpClient.EType m_eClientType;
        TcpClient.EState m_eState;
        object m_oData = null;

        public EveEventError(TcpClient.EType eType, TcpClient.EState eState, object data)
            : base(EType.Error)
        {
            m_eClientType = eType;
            m_eState = eState;
            m_oData = data;
        }

        public override EveEventCompleted eventCompleted { get { return null; } }
        public override EveEventError eventError { get { return this; } }
        public override EveEventFrame eventFrame { get { return null; } }
        public override EveEventDownloadConfiguration eventDownloadConfiguration { get { return null; } }
        public override EveEventReconnect eventReconnect { get { return null; } }
        public override EveEventFound eventFound { get { return null; } }

        public TcpClient.EType eClientType { get { return m_eClientType; } }
        public TcpClient.EState eState { get { return m_eState; } }
        public object data { get { return m_oData; } }

        public override string ToString()
        {
            return string.Format("{0}[{1}][{2}][{3}]", base.ToString(), m_eClientType, m_eState, m_oData);
        }
    }

    public class EveEventFrame : EveEvent
    {
        /// <summary>
        /// Stored as passed; a null frame is accepted here but makes ToString throw, since ToString
        /// calls Dump on it.
        /// </summary>
        IFrame m_iFrame;

        public EveEventFrame(IFrame iFrame)
            : base(EType.Frame)
        {
            m_iFrame = iFrame;
        }

        public override EveEventCompleted eventCompleted { get { return null; } }
        public override EveEventError eventError { get { return null; } }
        public override EveEventFrame eventFrame { get { return this; } }
        public override EveEventDownloadConfiguration eventDownloadConfiguration { get { return null; } }
        public override EveEventReconnect eventReconnect { get { return null; } }
        public override EveEventFound eventFound { get { return null; } }

        public IFrame frame { get { return m_iFrame; } }

        public override string ToString()
        {
            // Appends whatever the frame's Dump(32) returns directly after the header, with no
            // surrounding brackets.
            return base.ToString() + m_iFrame.Dump(32);
        }
    }

    public class EveEventDownloadConfiguration : EveEvent
    {
        TcpClientEve.IDownloadConfiguration m_iDownloadData = null;

        public EveEventDownloadConfiguration(TcpClientEve.IDownloadConfiguration pDownload)
            : base(EType.DownloadConfiguration)
        {
            // Keeps the object returned by Clone() rather than pDownload itself; a null argument
            // throws NullReferenceException here.
            m_iDownloadData = pDownload.Clone();
        }

        public override EveEventCompleted eventCompleted { get { return null; } }
        public override EveEventError eventError { get { return null; } }
        public override EveEventFrame eventFrame { get { return null; } }
        public override EveEventDownloadConfiguration eventDownloadConfiguration { get { return this; } }
        public override EveEventReconnect eventReconnect { get { return null; } }
        public override EveEventFound eventFound { get { return null; } }

        public TcpClientEve.IDownloadConfiguration downloadData { get { return m_iDownloadData; } }

        public override string ToString()
        {
            // isEnd is written as lowercase "true"/"false"; the other eight values use their own
            // formatting, in the order error, errorInfo, serverBytes, receivedBytes, percentage,
            // clientFile, clientMd5File, serverMd5File.
            return string.Format("{0}[{1}][{2}][{3}][{4}][{5}][{6}][{7}][{8}][{9}]",
                base.ToString(),
                m_iDownloadData.isEnd ? "true" : "false",
                m_iDownloadData.error,
                m_iDownloadData.errorInfo,
                m_iDownloadData.serverBytes,
                m_iDownloadData.receivedBytes,
                m_iDownloadData.percentage,
                m_iDownloadData.clientFile,
                m_iDownloadData.clientMd5File,
                m_iDownloadData.serverMd5File
                );
        }
    }
    public class EveEventReconnect : EveEvent
    {
        /// <summary>
        /// Carries no data beyond its kind and time; the event's arrival is the whole message.
        /// </summary>
        public EveEventReconnect() : base(EType.Reconnect) {}

        public override EveEventCompleted eventCompleted { get { return null; } }
        public override EveEventError eventError { get { return null; } }
        public override EveEventFrame eventFrame { get { return null; } }
        public override EveEventDownloadConfiguration eventDownloadConfiguration { get { return null; } }
        public override EveEventReconnect eventReconnect { get { return this; } }
        public override EveEventFound eventFound { get { return null; } }

        public override string ToString()
        {
            return base.ToString();
        }
    }
    public class EveEventFound : EveEvent
    {
        /// <summary>
        /// Start out as empty text; EveSearch fills them from the sender's IP address and the
        /// reply's second and third '|'-separated fields, which are empty when the reply lacks
        /// them.
        /// </summary>
        string m_address = string.Empty;
        string m_type = string.Empty;
        string m_licenseID = string.Empty;

        public EveEventFound(string strAddress, string strType, string strLicenseID) : base(EType.Found)
        {
            m_address = strAddress;
            m_type = strType;
            m_licenseID = strLicenseID;
        }

        public override EveEventCompleted eventCompleted { get { return null; } }
        public override EveEventError eventError { get { return null; } }
        public override EveEventFrame eventFrame { get { return null; } }
        public override EveEventDownloadConfiguration eventDownloadConfiguration { get { return null; } }
        public override EveEventReconnect eventReconnect { get { return null; } }
        public override EveEventFound eventFound { get { return this; } }

        public string address { get { return m_address; } }
        public string type { get { return m_type; } }
        public string licenseID { get { return m_licenseID; } }

        public override string ToString()
        {
            // Concatenation turns a null field into empty text instead of throwing.
            return base.ToString() + "[" + m_address + "][" + m_type + "]][" + m_licenseID + "]";
        }
    }
}
