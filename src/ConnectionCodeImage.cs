/*
 * Data holder pairing a session id with an image; it has no behavior.
 */
using System.Windows.Media;

namespace BarcodeBeamer
{
    public class ConnectionCodeImage
    {
        public string ImageSessionId { get; set; }
        public ImageSource ImageBitmap { get; set; }
    }
}
