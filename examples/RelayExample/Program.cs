using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using Elnolor.Kits;

namespace Elnolor.Kits.Examples
{
  /// <summary>
  /// Puts a K8090Board to work: RelayExample [port] [relay mask in hex], by default COM1 01.
  /// </summary>
  class Program
  {
    static int Main(string[] args)
    {
      string port = args.Length > 0 ? args[0] : "COM1";
      byte mask = byte.Parse(args.Length > 1 ? args[1] : "01", NumberStyles.HexNumber);
      K8090Board board = new K8090Board(port);

      board.CommandReceived += delegate(object o, CommandEventArgs e)
      {
        Console.WriteLine("{0} mask {1:X2} param1 {2:X2} param2 {3:X2}", e.cmd, e.mask, e.param1, e.param2);
      };
      if (!board.Connect())
      {
        Console.WriteLine("Port {0} could not be opened.", port);
        return 1;
      }
      board.SwitchRelayOn(mask);
      Pump();
      board.ToggleRelay();
      Pump();
      board.SendCommand(K8090Command.QueryRelayStatus);
      Pump();
      board.Reset();
      Pump();
      board.Disconnect();
      return 0;
    }

    /// <summary>
    /// Pumps messages for a moment so that the board's reports print as they come.
    /// </summary>
    static void Pump()
    {
      Stopwatch watch = Stopwatch.StartNew();
      while (watch.ElapsedMilliseconds < 200)
        Application.DoEvents();
    }
  }
}
