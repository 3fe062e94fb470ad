/*
 * Ties DownloadWindow to the generic ModalDialog base; its behavior comes only from there.
 */
using Syrovio.Wpf.Dialogs;

namespace Syrovio.Dalieco.View
{
	public class DownloadDialog : ModalDialog<DownloadWindow>
	{
		public DownloadDialog()
		{

		}
	}
}
