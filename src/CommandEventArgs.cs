/*
 * Carries one device command with its device handle, command code, mask byte and two parameter
 * bytes, for CommandReceivedEvent handlers.
 */
using System;
using System.Windows.Forms;

namespace Elnolor.Kits
{
	public class CommandEventArgs
	{
		public IntPtr _Handle;
		public K8090Command cmd;
		public byte mask;
		public byte param1;
		public byte param2;

		public CommandEventArgs(IntPtr handle, K8090Command cmd, byte mask, byte param1, byte param2)
		{
			this._Handle = handle;
			this.cmd = cmd;
			this.mask = mask;
			this.param1 = param1;
			this.param2 = param2;
		}
	}
}
