/*
 * Ties MessageBoxWindow to the generic ModalDialog base; the class declares no logic.
 */
using Syrovio.Wpf.Dialogs;

namespace Syrovio.Dalieco.View
{
	public class MessageBoxDialog : ModalDialog<MessageBoxWindow>
	{
		public MessageBoxDialog()
		{
		}
	}
}
