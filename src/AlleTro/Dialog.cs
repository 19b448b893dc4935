/*
 * Wraps a native Android yes/no dialog. Create shows it and hooks its result to OnDialogComplete,
 * which calls OnComplete with true for YES and false for any other result.
 */
using System;
using UnityEngine;
using UnionAssets.FLE;

namespace AlleTro
{
	public class Dialog
	{
		public Action<bool> OnComplete = delegate{};

		public Dialog()
		{
		}

		public static Dialog Create(string title, string message, string yes, string no)
		{
			Dialog wrapper = new Dialog();
			AndroidDialog dialog = AndroidDialog.Create(title, message, yes, no);
			dialog.OnComplete += wrapper.OnDialogComplete;

			return wrapper;
		}

		public void OnDialogComplete(AndroidDialogResult result)
		{
			if (result == AndroidDialogResult.YES) {
				OnComplete(true);
			} else {
				OnComplete(false);
			}
		}
	}
}
