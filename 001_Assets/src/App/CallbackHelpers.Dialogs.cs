/*
 * Shows modal questions to the user. Each dialog gets a fresh id, and its labels and actions are
 * stored in _open until it is answered. The window's buttons call Answer with that id, which
 * removes the entry and then runs the OK or the cancel action, so each dialog's actions run at
 * most once. The named variants at the end all forward their arguments unchanged to OpenDialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App
{
	internal static partial class CallbackHelpers
	{
		/// <summary>
		/// These are the dialogs that have been shown but not yet answered, by id.
		/// </summary>
		private static readonly Dictionary<int, ActionPair> _open = new Dictionary<int, ActionPair>();

		private static int _lastId;

		// Asks the user: the confirm window (OK and cancel buttons), or the info window when there is no cancel button. Gives the dialog's id.
		internal static int OpenDialog(string message, string okLabel, Action okAction, string cancelLabel, Action cancelAction)
		{
			// Pre-increment, so the first id is 1 and each call gets the next one.
			int id = ++_lastId;
			_open[id] = new ActionPair { OkLabel = okLabel, OkAction = okAction, CancelLabel = cancelLabel, CancelAction = cancelAction };
			Debug.Log("Dialog " + id + ": " + message);
			// With no cancel label, or no confirm window instance, the info window is used; it
			// offers only OK, so cancelAction is not reached through it.
			if (!string.IsNullOrEmpty(cancelLabel) && ConfirmWinBaseInternal.Instance != null)
			{
				ConfirmWinBaseInternal.Instance.Show(() => Answer(id, true), () => Answer(id, false), "", message, okLabel, cancelLabel);
			}
			else
			{
				InfoWinBaseInternal.Show(message, "", okLabel, () => Answer(id, true));
			}
			return id;
		}

		// The user's answer to dialog id: runs its OK or cancel action, once.
		internal static void Answer(int id, bool ok)
		{
			ActionPair pair;
			// An unknown or already answered id is ignored.
			if (!_open.TryGetValue(id, out pair))
			{
				return;
			}
			// The entry is removed before the action runs, so a repeated click, or an action that
			// answers the same id again, finds nothing and returns.
			_open.Remove(id);
			Action action = ok ? pair.OkAction : pair.CancelAction;
			if (action != null)
			{
				action();
			}
		}

		internal static int Alert(string message, string okLabel, Action okAction, string cancelLabel, Action cancelAction) => OpenDialog(message, okLabel, okAction, cancelLabel, cancelAction);
		internal static int DisplayMessage(string message, string okLabel, Action okAction, string cancelLabel, Action cancelAction) => OpenDialog(message, okLabel, okAction, cancelLabel, cancelAction);
		internal static int MessageBoxQuestion(string message, string okLabel, Action okAction, string cancelLabel, Action cancelAction) => OpenDialog(message, okLabel, okAction, cancelLabel, cancelAction);
		internal static int ShowAlert(string message, string okLabel, Action okAction, string cancelLabel, Action cancelAction) => OpenDialog(message, okLabel, okAction, cancelLabel, cancelAction);
		internal static int ShowConfirm(string message, string okLabel, Action okAction, string cancelLabel, Action cancelAction) => OpenDialog(message, okLabel, okAction, cancelLabel, cancelAction);
		internal static int ShowDialog(string message, string okLabel, Action okAction, string cancelLabel, Action cancelAction) => OpenDialog(message, okLabel, okAction, cancelLabel, cancelAction);
		internal static int ShowYesNoInput(string message, string okLabel, Action okAction, string cancelLabel, Action cancelAction) => OpenDialog(message, okLabel, okAction, cancelLabel, cancelAction);
	}
}
