/*
 * The session state, after a phone joins: Send wraps text in a "beam" frame, writes it to the
 * socket, then raises BbMessageSent. Incoming beams raise BbMessageReceived. Close only closes the
 * socket; the socket's Closed event then installs the closed state through the base class.
 */
using System;
using Newtonsoft.Json;

namespace BarcodeBeamer
{
    /// <summary>
    /// A phone has joined the session: beams travel both ways.
    /// </summary>
    public class BbConnectionSessionOpen : BbConnectionState
    {
        public BbConnectionSessionOpen(BbConnection connection) : base(connection)
        {
        }

        public override void Send(String sendMsg)
        {
            BbMessage beam = new BbMessage();
            beam.MsgType = "beam";
            beam.Message = sendMsg;
            Connection.Socket.Send(JsonConvert.SerializeObject(beam));
            Connection.BbMessageSent(this, new BbBeamSentEventArgs(beam));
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
            // Frames of any other type, such as a repeated "session", are dropped here.
            if (msg.MsgType == "beam")
                Connection.BbMessageReceived(this, new BbBeamReceivedEventArgs(msg));
        }
    }
}
