/*
 * Declares the handler signatures for window-message and command events, and the byte codes of the
 * relay board's commands.
 */
using System.Windows.Forms;

namespace Elnolor.Kits
{
    public delegate void MessageReceivedEvent(object o, MessageEventArgs e);
    public delegate void CommandReceivedEvent(object o, CommandEventArgs args);

    /// <summary>
    /// Backed by byte so each code fits the one-byte cmd argument of the native SendCommand.
    /// </summary>
    public enum K8090Command : byte
    {
        SwitchRelayOn = 0x11,
        SwitchRelayOff = 0x12,
        ToggleRelay = 0x14,
        QueryRelayStatus = 0x18,
        SetButtonMode = 0x21,
        QueryButtonMode = 0x22,
        StartRelayTimer = 0x41,
        SetRelayTimerDelay = 0x42,
        QueryTimerDelay = 0x44,
        ButtonStatus = 0x50,
        RelayStatus = 0x51,
        ResetFactoryDefaults = 0x66,
        GetJumperStatus = 0x70,
        FirmwareVersion = 0x71
    }
}
