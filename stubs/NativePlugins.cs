// Stand-in for the native-dialog plug-in (VoxelBusters.NativePlugins.UI). There is no phone: a
// dialog is printed and kept with its buttons and callback, so that whoever plays the user
// presses one of them by its label.
using System;
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins.UI
{
	public delegate void AlertDialogCompletion(string buttonPressed);

	public class AlertDialog
	{
		public string title;
		public string message;
		public string[] buttons;
		public AlertDialogCompletion onCompletion;
	}

	public class NativeUI
	{
		/// <summary>
		/// The dialogs shown and not yet answered, oldest first.
		/// </summary>
		public List<AlertDialog> dialogs = new List<AlertDialog>();

		public void ShowAlertDialogWithSingleButton(string title, string message, string button, AlertDialogCompletion onCompletion)
		{
			ShowAlertDialogWithMultipleButtons(title, message, new[] { button }, onCompletion);
		}

		public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, AlertDialogCompletion onCompletion)
		{
			Console.WriteLine("[dialog] " + title + ": " + message.Replace("\n", " ") + " [" + string.Join("] [", buttons) + "]");
			dialogs.Add(new AlertDialog { title = title, message = message, buttons = buttons, onCompletion = onCompletion });
		}

		/// <summary>
		/// The user presses the button with that label on the oldest open dialog.
		/// </summary>
		public void Press(string label)
		{
			AlertDialog dialog = dialogs[0];
			if (Array.IndexOf(dialog.buttons, label) < 0)
			{
				throw new ArgumentException("The dialog '" + dialog.title + "' has no button '" + label + "'");
			}
			dialogs.RemoveAt(0);
			dialog.onCompletion(label);
		}
	}

	public static class NPBinding
	{
		public static readonly NativeUI UI = new NativeUI();
	}
}
