/*
 * Ties AboutWindow to the generic ModalDialog base; the empty constructor adds nothing.
 */
using Syrovio.Wpf.Dialogs;

namespace Syrovio.Dalieco.View
{
	public class AboutDialog : ModalDialog<AboutWindow>
	{
		public AboutDialog()
		{

		}
	}
}
