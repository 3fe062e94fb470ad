/*
 * Ties DiscardChangesWindow to the generic ModalDialog base, adding no members or logic.
 */
using System.Windows;
using Syrovio.Wpf.Dialogs;

namespace Syrovio.Dalieco.View
{
	public class DiscardChangesDialog : ModalDialog<DiscardChangesWindow>
	{
		public DiscardChangesDialog()
		{

		}
	}
}
