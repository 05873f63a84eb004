namespace sacd_authoring_app
{
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
///	Hands the application's messages to the library's modeless text dialogs, so that their
///	keyboard navigation works. Main adds it before the main window is created.
/// </summary>
public class SACDDialogMessageFilter : IMessageFilter
	{
	[StructLayout(LayoutKind.Sequential)]
	private struct MSG
		{
		public IntPtr	hwnd;
		public int		message;
		public IntPtr	wParam;
		public IntPtr	lParam;
		public int		time;
		public int		pt_x;
		public int		pt_y;
		}

	[DllImport("user32.dll")] private static extern bool IsDialogMessage( IntPtr dialog_handle, ref MSG msg );

//////////////////////////////////////////////////////////////////////

	/// <summary>
	/// True when one of the open text dialogs took the message; a dialog that isn't open has the
	/// handle IntPtr.Zero and is passed over.
	/// </summary>
	public bool PreFilterMessage( ref Message m )
	{
	IntPtr [] dialogs = new IntPtr [] { sacd.SACD_GetMasterTextDialogHandle(),
										sacd.SACD_Get2ChannelTextDialogHandle(),
										sacd.SACD_GetMultiChannelTextDialogHandle() };

	foreach( IntPtr dialog in dialogs )
		{
		if( dialog != IntPtr.Zero )
			{
			MSG msg = new MSG();
			msg.hwnd = m.HWnd;
			msg.message = m.Msg;
			msg.wParam = m.WParam;
			msg.lParam = m.LParam;

			if( IsDialogMessage( dialog, ref msg ) )
				{
				return true;
				}
			}
		}

	return false;
	}
}
}
