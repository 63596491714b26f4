using System;
using System.ComponentModel;
using System.Drawing;

namespace Elnolor.Kits
{
  /// <summary>
  /// K8090 relay board controller.
  /// The board is reached through a serial port.
  /// </summary>
  [ToolboxBitmap(typeof(K8090Board), @"images.SerialBus.bmp")]
  public class K8090Board : System.ComponentModel.Component
  {
    private System.ComponentModel.IContainer components;
    protected string _Port;
    protected IntPtr _Handle;
    protected MessageWindow _MessageWindow = null;

    protected override void Dispose( bool disposing )
	    {
		    if( disposing )
		    {
		      if (components != null) 
			      components.Dispose();
		      // An open device is closed.
		      if (_Handle != IntPtr.Zero && _Handle != K8090Native.INVALID_HANDLE_VALUE)
			      Disconnect();
		    }
        base.Dispose( disposing );
	    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

      /* Command received from the board */
    public event CommandReceivedEvent CommandReceived = null;
    public string Port { get { return _Port; } set { _Port = value; } }

    /// <summary>
    /// Constructor for standard IDE created components
    /// </summary>
    public K8090Board() : this("COM1")
    {
      InitializeComponent();
    }

    /// <summary>
    /// Constructor for standard IDE created components
    /// </summary>
    public K8090Board(System.ComponentModel.IContainer container) : this("COM1")
    {
      ///
      /// Required for Windows.Forms Class Composition Designer support
      ///
      container.Add(this);
      InitializeComponent();
    }

    /// <summary>
    /// Create a board controller component for the given serial port
    /// </summary>
    public K8090Board(string portName)
    {
      // Both designer constructors chain here with "COM1", so they also get a message window.
      _Port = portName;
      // The message window is created here so its handle exists before Connect registers it as the
      // listener.
      _MessageWindow = new MessageWindow();
      _MessageWindow.MessageReceived += new MessageReceivedEvent(MessageReceived);
    }

    /// <summary>
    /// Unpacks the board message from LParam, high byte first. For example, 0x0A0B0C0D gives
    /// command 0x0A, mask 0x0B, param 1 0x0C and param 2 0x0D.
    /// </summary>
    protected void MessageReceived(object sender, MessageEventArgs args)
    {
      // With no subscribers, board messages are dropped.
      if (CommandReceived != null)
        CommandReceived(this, new CommandEventArgs(
          _Handle,
          (K8090Command)( (args.Message.LParam.ToInt32() >> 24) & 0xFF),  // command
          (byte)( (args.Message.LParam.ToInt32() >> 16) & 0xFF),          // mask
          (byte)( (args.Message.LParam.ToInt32() >> 8) & 0xFF),           // param 1
          (byte)( (args.Message.LParam.ToInt32() >> 0) & 0xFF)));         // param 2
    }

    /// <summary>
    /// Estabilish a connection
    /// </summary>
    public bool Connect()
    {
      // On failure, _Handle keeps the invalid value and the method returns false.
      _Handle = K8090Native.OpenDevice(Port);

      if (_Handle != K8090Native.INVALID_HANDLE_VALUE)
      {
        // The listener is registered only for a valid handle. Incoming messages reach
        // MessageReceived through this window.
        K8090Native.RegisterListener(_Handle, _MessageWindow.Handle);
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Do the disconnect
    /// </summary>
    public void Disconnect()
    {
      K8090Native.CloseDevice(_Handle);
      _Handle = IntPtr.Zero;
    }

    /// <summary>
    /// Send a command to device
    /// </summary>
    /// <param name="cmd">Command to send</param>
    public void SendCommand(
      K8090Command cmd,
      byte mask,
      byte param1,
      byte param2)
    {
      K8090Native.SendCommand(
        _Handle,
        (byte)cmd,
        mask,
        param1,
        param2);
    }

    public void SendCommand(
      K8090Command cmd,
      byte mask,
      byte param1)
    {
      // Omitted parameters are sent as 0.
      SendCommand(cmd, mask, param1, 0);
    }

    public void SendCommand(
      K8090Command cmd,
      byte mask)
    {
      SendCommand(cmd, mask, 0, 0);
    }

    public void SendCommand(K8090Command cmd)
    {
      // The mask 0xFF sets all eight bits, so the command addresses every relay. Omitted
      // parameters are sent as 0.
      SendCommand(cmd, 0xFF, 0, 0);
    }

    // High-level relay control
    public void SwitchRelayOn(byte mask)
    {
      SendCommand(K8090Command.SwitchRelayOn, mask);
    }

    public void SwitchRelayOn()
    {
      // Without a mask, all eight relays are switched.
      SwitchRelayOn(0xFF);
    }

    public void SwitchRelayOff(byte mask)
    {
      SendCommand(K8090Command.SwitchRelayOff, mask);
    }

    public void SwitchRelayOff()
    {
      SwitchRelayOff(0xFF);
    }

    public void ToggleRelay(byte mask)
    {
      SendCommand(K8090Command.ToggleRelay, mask);
    }

    public void ToggleRelay()
    {
      ToggleRelay(0xFF);
    }

    public void Reset()
    {
      SendCommand(K8090Command.ResetFactoryDefaults);
    }
  }
}
