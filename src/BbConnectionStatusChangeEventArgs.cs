using System;

namespace BarcodeBeamer
{
    /// <summary>
    /// StatusString is "lobby", "session", "error" or "closed"; SessionId is the relay's session.
    /// </summary>
    public class BbConnectionStatusChangeEventArgs : EventArgs
    {
        public BbConnectionStatusChangeEventArgs(String statusString, String sessionId)
        {
            StatusString = statusString;
            SessionId = sessionId;
        }

        public String StatusString { get; private set; }
        public String SessionId { get; private set; }
    }
}
