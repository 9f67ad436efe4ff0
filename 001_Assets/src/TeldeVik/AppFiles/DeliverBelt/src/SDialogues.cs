/*
 * Gives scripts modal dialogs (colour picker, yes/no prompt, text prompt), URL opening and local
 * chat messages. Each dialog has two overloads. The Action overload adapts the UI window's
 * callbacks to script-facing types. The Closure overload wraps script closures in delegates and
 * then calls the Action overload. So a user's answer goes from the UI window, through the Action
 * delegate, to script.WorldExecutor.ExecuteLoop, tagged with a label naming the dialog that
 * produced it.
 */
using System;
using MoonSharp.Interpreter;
using App;
using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Types;
using UnityEngine;

namespace TeldeVik.Scripting.Client
{
    public class SDialogues
    {
        /// <summary>
        /// Owner script whose WorldExecutor runs the closures passed to the Closure overloads.
        /// </summary>
        private SScript script;

        public SDialogues(SScript sScript) {
            this.script = sScript;
        }

        public void ColorPicker(string title, string okbutton, Action<SColor> onChange, Action<SColor> onSelect, Action onCancel, SColor defaultColor) {
            // The window reports Unity Color values, and each one is converted with
            // SColor.FromColor before it reaches the caller's actions. The default colour goes the
            // other way through ToUnityColor, and Vector3.zero is passed as the final argument.
            UIManager.ColorPickerWin.Show(delegate(Color color) {
                onChange.Invoke(SColor.FromColor(color));
            },
                delegate(Color color){
                    onSelect.Invoke(SColor.FromColor(color));
                },
                onCancel, defaultColor.ToUnityColor(), Vector3.zero);  

        }

        public void ColorPicker(string title, string okbutton, Closure onChange, Closure onSelect, Closure onCancel, SColor defaultColor) {

            // Change and select forward the picked SColor as the closure argument, while cancel
            // passes no argument; all three use the label "SDialogues.ColorPicker".
            ColorPicker(title, okbutton, 
                delegate(SColor color) { script.WorldExecutor.ExecuteLoop(onChange, "SDialogues.ColorPicker", color); }, 
                delegate(SColor color) { script.WorldExecutor.ExecuteLoop(onSelect, "SDialogues.ColorPicker", color); } ,
                delegate { script.WorldExecutor.ExecuteLoop(onCancel, "SDialogues.ColorPicker"); }, defaultColor);

        }

        public void YesNoInput(string title, string okbutton, string cancelButton, Action<bool> result) {
            // The two button callbacks collapse into one bool action: the OK button yields true
            // and the cancel button yields false.
            CallbackHelpers.ShowYesNoInput(title, okbutton, delegate { result.Invoke(true); }, cancelButton,
                delegate { result.Invoke(false); });
        }

        public void YesNoInput(string title, string okButton, string cancelButton, Closure result) {
            // The answer reaches the script closure as a single boolean argument, so one closure
            // handles both buttons.
            YesNoInput(title, okButton, cancelButton, delegate(bool isYes) { script.WorldExecutor.ExecuteLoop(result, "SDialogues.YesNoInput", isYes); } );
        }

        public void TextInput(string title, string okButton, Action<string> result) {
            // Only the entered string is forwarded; the remaining arguments are fixed at "", null
            // and "".
            PromptWinBaseInternal.Show(title, okButton, delegate(string resultValue) { result.Invoke(resultValue); }, "", null, "");
        }

        public void TextInput(string title, string okButton, Closure result) {
            TextInput(title, okButton, delegate(string resultValue) { script.WorldExecutor.ExecuteLoop(result, "SDialogues.TextInput", resultValue); });
        }

        public void OpenURL(string url) {
            UIBaseInternal.OpenURL(url, true, false);
        }

        public void SendLocalChat(string message, string from) {
            // Message and sender name are handed to UIBaseInternal.QueueScriptMessage.
            UIBaseInternal.QueueScriptMessage(message, from);
        }

    }
}
