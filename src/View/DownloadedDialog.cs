/*
 * Ties DownloadedWindow to the generic ModalDialog base, with an empty constructor only.
 */
using Syrovio.Wpf.Dialogs;
using System.Windows;

namespace Syrovio.Dalieco.View
{
	public class DownloadedDialog : ModalDialog<DownloadedWindow>
	{
		public DownloadedDialog()
		{

		}
	}
}
