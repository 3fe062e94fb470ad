/*
 * Ties UploadKeyLockWindow to the generic ModalDialog base, relying entirely on inherited
 * behavior.
 */
using System.Windows;
using Syrovio.Wpf.Dialogs;

namespace Syrovio.Dalieco.View
{
	public class UploadKeyLockDialog : ModalDialog<UploadKeyLockWindow>
	{
		public UploadKeyLockDialog()
		{

		}
	}
}
