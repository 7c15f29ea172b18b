using System;

namespace BarcodeBeamer
{
    /// <summary>
    /// A state of BbConnection, which hands Send, Open and Close to the installed state; the
    /// socket's frames, errors and close reach the state installed at that moment.
    /// </summary>
    public abstract class BbConnectionState
    {
        protected BbConnectionState(BbConnection connection)
        {
            Connection = connection;
        }

        protected BbConnection Connection { get; private set; }

        public abstract void Send(String sendMsg);
        public abstract void Open();
        public abstract void Close();

        public virtual void Received(BbMessage msg)
        {
        }

        /// <summary>
        /// Error and Closed come only from an open socket, so they hold the lobby and session
        /// behaviour; WebSocket4Net raises Error and then Closed when a connection fails.
        /// </summary>
        public virtual void Error()
        {
            StatusChanged("error", Connection.SessionId);
        }

        public virtual void Closed()
        {
            Connection.State = new BbConnectionClosed(Connection);
            StatusChanged("closed", Connection.SessionId);
        }

        protected void StatusChanged(String statusString, String sessionId)
        {
            Connection.BbConnectionStatusChanged(this, new BbConnectionStatusChangeEventArgs(statusString, sessionId));
        }
    }
}
