using System;

namespace BarcodeBeamer
{
    /// <summary>
    /// The socket is open and the relay has a lobby for it, but no phone has joined yet.
    /// </summary>
    public class BbConnectionLobbyOpen : BbConnectionState
    {
        public BbConnectionLobbyOpen(BbConnection connection) : base(connection)
        {
        }

        public override void Send(String sendMsg)
        {
        }

        public override void Open()
        {
        }

        public override void Close()
        {
            Connection.Socket.Close();
        }

        public override void Received(BbMessage msg)
        {
            switch (msg.MsgType)
            {
                case "lobby":
                    Connection.SessionId = msg.Message;
                    StatusChanged("lobby", msg.Message);
                    break;
                case "session":
                    Connection.State = new BbConnectionSessionOpen(Connection);
                    StatusChanged("session", msg.Message);
                    break;
            }
        }
    }
}
