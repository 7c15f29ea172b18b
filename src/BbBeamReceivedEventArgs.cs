using System;

namespace BarcodeBeamer
{
    /// <summary>
    /// Carries a beam that was received from the phone.
    /// </summary>
    public class BbBeamReceivedEventArgs : EventArgs
    {
        public BbBeamReceivedEventArgs(BbMessage beam)
        {
            Beam = beam;
        }

        public BbMessage Beam { get; private set; }
    }
}
