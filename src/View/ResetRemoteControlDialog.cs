/*
 * Ties ResetRemoteControlWindow to the generic ModalDialog base, adding no state or logic.
 */
using System.Windows;
using Syrovio.Wpf.Dialogs;

namespace Syrovio.Dalieco.View
{
	public class ResetRemoteControlDialog : ModalDialog<ResetRemoteControlWindow>
	{
		public ResetRemoteControlDialog()
		{

		}
	}
}
