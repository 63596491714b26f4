using System;
using System.Runtime.InteropServices;

namespace Elnolor.Kits
{
    /// <summary>
    /// Raw entry points of the board driver; every call except OpenDevice needs the handle it
    /// returned.
    /// </summary>
    public static class K8090Native
    {
        /// <summary>
        /// The handle value -1 is the failure result to compare OpenDevice's return against.
        /// </summary>
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        //Open the device at the specified comport.
        //This function returns a valid handle when the device could be opened.
        [DllImport("K8090D.dll", SetLastError = true)]
        public static extern IntPtr OpenDevice(string szPort);

        //Close an opened device based on the handle retrieved with 'OpenDevice'
        [DllImport("K8090D.dll")]
        public static extern void CloseDevice(IntPtr hDevice);

        //Send a command to the hardware.
        //BYTE					cmd:			The command
        //BYTE					mask:			Specifies which relays should be commanded (and/or) to which button (debounce_mode). See VNCLQFA_8.pdf for a description of
        //												the masks.
        //BYTE					hparam:		The high byte parameter of the command.
        //BYTE					lparam:		The low byte parameter of the command.
        // MSB LSB
        // highbyte lowbyte
        // msb lsb
        [DllImport("K8090D.dll")]
        public static extern int SendCommand(IntPtr hDevice, byte cmd, byte mask, byte hparam, byte lparam);

        //Create a listener window and associate it with the device. When a command is received 'hWnd' will
        //receive a message with code WM_USER+1. The objects 'wParam' and 'lParam' will correspond to the
        //C++ treatment of these parameters. They have the following meaning (with the first or top most
        //bit being the least signigicant bit):
        //wParam byte0: button status byte
        //wParam byte1: relay status byte
        //wParam byte2: jumper status byte
        //lParam byte0: low byte parameter of the event
        //lParam byte1: high byte parameter of the event
        //lParam byte3: resevered
        //lParam byte4: reserved
        [DllImport("K8090D.dll")]
        public static extern void RegisterListener(IntPtr hDevice, IntPtr hWnd);

        //Removes the listener window. No messages are send any longer after this call.
        [DllImport("K8090D.dll")]
        public static extern void UnregisterListener(IntPtr hDevice);

        //Calculate the checksum of a range of bytes.
        [DllImport("K8090D.dll")]
        public static extern byte CalculateChecksum(IntPtr lpData, uint dwSize);
    }
}
