/*
 * Ties UploadWindow to the generic ModalDialog base; only an empty constructor is declared.
 */
using System.Windows;
using Syrovio.Wpf.Dialogs;

namespace Syrovio.Dalieco.View
{
	public class UploadDialog : ModalDialog<UploadWindow>
	{
		public UploadDialog()
		{
		}
	}
}
