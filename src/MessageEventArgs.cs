using System;
using System.Windows.Forms;

namespace Elnolor.Kits
{
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// The message of this MessageEvent
        /// </summary>
        public Message Message;


        /// <summary>
        /// Creates an instance of a new MessageEvent.
        /// </summary>
        /// <param name="msg">The message belonging this MessageEvent.</param>
        public MessageEventArgs(ref Message msg)
        {
            // Message is a struct, so this stores a copy; changing Result or other fields here
            // does not reach the original message passed by ref.
            Message = msg;
        }
    }
}
