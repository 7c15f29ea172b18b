/*
 * Carries one beam message's text fields in a form Newtonsoft.Json can serialize.
 * OnPropertyChanged notifies bound listeners by property name, and only when a handler is
 * attached.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace BarcodeBeamer
{
    public class BbMessage : INotifyPropertyChanged
    {

        // Property Changed events
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public String MsgType { set; get; }
        public String Message { set; get; }
        public String User { set; get; }
        public String Header { set; get; }
        public String Footer { set; get; }

        /// <summary>
        /// JsonIgnore keeps the WPF display styles out of the serialized message, leaving only the
        /// five text fields.
        /// </summary>
        [JsonIgnore]
        public Style BeamGridStyle { get; set; }
        [JsonIgnore]
        public Style BeamTextBlockHeaderStyle { get; set; }
        [JsonIgnore]
        public Style BeamTextBlockMessageStyle { get; set; }
    }
}
