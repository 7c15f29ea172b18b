using System;

namespace BarcodeBeamer
{
    /// <summary>
    /// Carries a beam that was sent to the phone.
    /// </summary>
    public class BbBeamSentEventArgs : EventArgs
    {
        public BbBeamSentEventArgs(BbMessage beam)
        {
            Beam = beam;
        }

        public BbMessage Beam { get; private set; }
    }
}
