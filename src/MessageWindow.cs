/*
 * Creates a hidden zero-size native window whose handle can be given to the device listener, and
 * raises MessageReceived with the raw message for each WM_USER+1 it receives.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Elnolor.Kits
{
    public class MessageWindow : NativeWindow
    {
        public event MessageReceivedEvent MessageReceived
        {
            // Synchronized locks the instance, so concurrent add and remove calls can't lose each
            // other's handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._MessageReceived = (MessageReceivedEvent)Delegate.Combine(this._MessageReceived, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._MessageReceived = (MessageReceivedEvent)Delegate.Remove(this._MessageReceived, value);
            }
        }

        private MessageReceivedEvent _MessageReceived;

        public MessageWindow()
        {
            CreateParams cp = new CreateParams();

            cp.Caption = "K8090_MessageWnd";
            cp.ClassName = null;
            cp.X = 0;
            cp.Y = 0;
            cp.Height = 0;
            cp.Width = 0;
            cp.Style = 0;
            
            // The handle exists once construction ends, so it can be registered before any message
            // arrives.
            CreateHandle(cp);
        }

        protected override void WndProc(ref Message message)
        {
            const int WM_USER = 0x0400;

            // WM_USER+1 is 0x0401, the code the native listener sends for each received event.
            if (message.Msg == WM_USER+1 && _MessageReceived != null)
            {
                _MessageReceived(this, new MessageEventArgs(ref message));
            }

            base.WndProc(ref message);
        }
    }
}
