/*
 * Drives K8090Board objects on serial ports and checks the reports they raise through
 * CommandReceived. Each test connects, sends commands, then pumps the Windows Forms message loop
 * so the reports are handled on this thread. Connected sets every relay off and discards that
 * report, so each test starts from an empty list. Pump waits until the expected number of reports
 * has arrived, and Text turns them into one string to compare. Connect is asserted true for COM1
 * and COM2.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Elnolor.Kits;
using Xunit;

public class K8090BoardTests
{
	[Fact]
	public void DesignerConstructorAddsTheBoardToItsContainerAndTheToolboxBitmapLoads()
	{
		Container container = new Container();
		K8090Board board = new K8090Board(container);
		bool disposed = false;
		board.Disposed += (o, e) => disposed = true;

		// Disposing the container must also dispose the board, which the Disposed flag records.
		Assert.Contains(board, container.Components.Cast<IComponent>());
		container.Dispose();
		Assert.True(disposed);
		// The image is looked up by resource name next to the K8090Board type and must be 16 by
		// 16.
		Image image = new ToolboxBitmapAttribute(typeof(K8090Board), "images.SerialBus.bmp").GetImage(typeof(K8090Board));
		Assert.Equal(new Size(16, 16), image.Size);
	}

	/// <summary>
	/// Pumps messages until the reports hold count entries or about two seconds pass.
	/// </summary>
	static List<CommandEventArgs> Pump(List<CommandEventArgs> reports, int count)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// The loop also ends on timeout, so callers learn only from the list's contents whether
		// enough reports came.
		while (reports.Count < count && watch.ElapsedMilliseconds < 2000)
			Application.DoEvents();
		return reports;
	}

	/// <summary>
	/// A board on COM1, connected, with its relays off and its reports gathered in reports.
	/// </summary>
	static K8090Board Connected(List<CommandEventArgs> reports)
	{
		K8090Board board = new K8090Board("COM1");
		board.CommandReceived += (o, e) => reports.Add(e);
		Assert.True(board.Connect());
		// Switching the relays off yields one report. Waiting for it and clearing the list keeps
		// it out of the test's counts.
		board.SwitchRelayOff();
		Pump(reports, 1);
		reports.Clear();
		return board;
	}

	/// <summary>
	/// The reports as text, one "command mask param1 param2" in hex each, separated by commas.
	/// </summary>
	static string Text(List<CommandEventArgs> reports)
	{
		return string.Join(", ", reports.Select(r => string.Format("{0} {1:X2} {2:X2} {3:X2}", r.cmd, r.mask, r.param1, r.param2)));
	}

	[Fact]
	public void ConnectOpensOnlyAPortWithABoard()
	{
		Assert.True(new K8090Board().Connect());
		Assert.False(new K8090Board("LPT1").Connect());
	}

	[Fact]
	public void RelayCommandsReportTheRelaysBeforeAndAfter()
	{
		List<CommandEventArgs> reports = new List<CommandEventArgs>();
		K8090Board board = Connected(reports);

		board.SwitchRelayOn(0x05);
		board.ToggleRelay(0x03);
		board.SwitchRelayOff(0x02);
		board.SwitchRelayOn();
		board.ToggleRelay();
		board.SwitchRelayOff();
		// Each report holds the old state as mask and the new state as param1. Trace: 00 on 05
		// gives 05; toggle 03 gives 05 xor 03 = 06; off 02 gives 04; with no argument, on gives
		// FF, toggle gives 00 and off keeps 00.
		Assert.Equal("RelayStatus 00 05 00, RelayStatus 05 06 00, RelayStatus 06 04 00, RelayStatus 04 FF 00, "
			+ "RelayStatus FF 00 00, RelayStatus 00 00 00", Text(Pump(reports, 6)));
	}

	[Fact]
	public void SendCommandPassesMaskAndParamsAndFillsOmittedOnes()
	{
		List<CommandEventArgs> reports = new List<CommandEventArgs>();
		K8090Board board = Connected(reports);

		board.SendCommand(K8090Command.SetButtonMode, 0x0A, 0x0B, 0x0C);
		board.SendCommand(K8090Command.QueryButtonMode);
		board.SendCommand(K8090Command.SetButtonMode, 0x0D, 0x0E);
		board.SendCommand(K8090Command.QueryButtonMode);
		board.SendCommand(K8090Command.SetButtonMode, 0x0F);
		board.SendCommand(K8090Command.QueryButtonMode);
		board.SendCommand(K8090Command.SetButtonMode);
		board.SendCommand(K8090Command.QueryButtonMode);
		// Only the queries report. An omitted mask becomes FF and omitted params become 00.
		Assert.Equal("QueryButtonMode 0A 0B 0C, QueryButtonMode 0D 0E 00, QueryButtonMode 0F 00 00, "
			+ "QueryButtonMode FF 00 00", Text(Pump(reports, 4)));
	}

	[Fact]
	public void ResetRestoresTheFactoryButtonModes()
	{
		List<CommandEventArgs> reports = new List<CommandEventArgs>();
		K8090Board board = Connected(reports);

		board.SendCommand(K8090Command.SetButtonMode, 0x01, 0x02, 0x03);
		board.Reset();
		board.SendCommand(K8090Command.QueryButtonMode);
		// The earlier set 01 02 03 is undone, so the query returns 00 FF 00.
		Assert.Equal("QueryButtonMode 00 FF 00", Text(Pump(reports, 1)));
	}

	[Fact]
	public void DisconnectStopsTheReports()
	{
		// Disconnecting a board that never connected must not throw.
		new K8090Board().Disconnect();
		List<CommandEventArgs> reports = new List<CommandEventArgs>();
		K8090Board board = Connected(reports);

		board.Disconnect();
		board.SwitchRelayOn();
		// With no report coming, Pump runs the full two seconds.
		Assert.Empty(Pump(reports, 1));
	}

	[Fact]
	public void ReportsWithoutSubscriberAreDropped()
	{
		List<CommandEventArgs> reports = new List<CommandEventArgs>();
		K8090Board board = new K8090Board();
		K8090Board listened = new K8090Board("COM2");
		listened.CommandReceived += (o, e) => reports.Add(e);
		Exception thrown = null;
		// Exceptions escaping message dispatch land here, so a report with no subscriber that
		// threw would be caught.
		ThreadExceptionEventHandler handler = (o, e) => thrown = e.Exception;
		Application.ThreadException += handler;
		Assert.True(board.Connect() && listened.Connect());

		// The report of the board with no subscriber is dispatched before the other board's.
		board.SwitchRelayOff();
		listened.SendCommand(K8090Command.QueryRelayStatus);
		Pump(reports, 1);
		Application.ThreadException -= handler;
		Assert.Null(thrown);
		// The unheard board's report is dropped, so the list holds only the listened board's
		// report.
		Assert.Equal("RelayStatus 00 00 00", Text(reports));
	}
}
