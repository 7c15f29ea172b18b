/*
 * Routes Open, Close and Send through a swappable State object, so what each call does depends on
 * the current state, which starts as a BbConnectionClosed built around this connection. A lazily
 * created shared instance is offered alongside the public constructor. The three raiser methods
 * let other code fire the sent, received and status-change events to subscribers, and Socket and
 * SessionId are settable by whatever code holds the connection.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using WebSocket4Net;

namespace BarcodeBeamer
{
    public sealed class BbConnection
    {
        static BbConnection _singleton = null;
        public event EventHandler<BbBeamSentEventArgs> BbBeamSentEvent;
        public event EventHandler<BbBeamReceivedEventArgs> BbBeamReceivedEvent;
        public event EventHandler<BbConnectionStatusChangeEventArgs> BbConnectionStatusChangedEvent;

        public BbConnection()
        {
            // Each connection begins closed; State must stay non-null, because Open, Close and
            // Send call it without a check.
            State = new BbConnectionClosed(this);
        }

        public static BbConnection Singleton
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new BbConnection();
                }
                return _singleton;
            }
        }

        public WebSocket Socket { get; set; }
        public BbConnectionState State { get; set; }

        public String SessionId { get; set; }

        public void BbMessageSent(object source, BbBeamSentEventArgs args)
        {
            // Raising only when a handler is attached avoids a NullReferenceException on an event
            // with no subscribers.
            if (BbBeamSentEvent != null)
            {
                BbBeamSentEvent(source, args);
            }
        }

        public void BbMessageReceived(object source, BbBeamReceivedEventArgs args)
        {
            if (BbBeamReceivedEvent != null)
            {
                BbBeamReceivedEvent(source, args);
            }
        }

        public void BbConnectionStatusChanged(object source, BbConnectionStatusChangeEventArgs args)
        {
            if (BbConnectionStatusChangedEvent != null)
            {
                BbConnectionStatusChangedEvent(source, args);
            }
        }

        public void Send(String sendMsg)
        {
            State.Send(sendMsg);
        }

        public void Open()
        {
            State.Open();
        }

        public void Close()
        {
            State.Close();
        }

        private static Byte[] StringToByteArray(string hex)
        {
            // Two hex characters make one byte, so "0aFF" gives 2 bytes, 0x0A and 0xFF; an odd
            // trailing character is never read, and a non-hex pair makes Convert.ToByte throw.
            var bytes = hex.Length / 2;
            var byteArray = new byte[bytes];

            using (var reader = new StringReader(hex))
            {
                var twoCharCache = new char[2];
                for (int i = 0; i < bytes; i++)
                {
                    twoCharCache[0] = (char)reader.Read();
                    twoCharCache[1] = (char)reader.Read();
                    byteArray[i] = Convert.ToByte(new string(twoCharCache), 16);
                }
            }

            return byteArray;

        }
    }
}
