using System;
using Newtonsoft.Json;
using WebSocket4Net;

namespace BarcodeBeamer
{
    /// <summary>
    /// No socket is open: the state BbConnection starts in and returns to when the socket closes.
    /// </summary>
    public class BbConnectionClosed : BbConnectionState
    {
        public BbConnectionClosed(BbConnection connection) : base(connection)
        {
        }

        public override void Send(String sendMsg)
        {
        }

        /// <summary>
        /// The lobby state is installed before the socket opens, so a second Open finds it, and
        /// each frame, error and close goes to whichever state is installed when it arrives.
        /// </summary>
        public override void Open()
        {
            WebSocket socket = new WebSocket(Properties.Settings.Default.ServerUrl);
            socket.MessageReceived += (sender, e) =>
                Connection.State.Received(JsonConvert.DeserializeObject<BbMessage>(e.Message));
            socket.Error += (sender, e) => Connection.State.Error();
            socket.Closed += (sender, e) => Connection.State.Closed();

            Connection.Socket = socket;
            Connection.State = new BbConnectionLobbyOpen(Connection);
            socket.Open();
        }

        public override void Close()
        {
        }
    }
}
