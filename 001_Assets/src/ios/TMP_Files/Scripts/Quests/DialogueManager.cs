using System;
using System.Collections;
using UnityEngine;

namespace App
{
    // Plays a quest conversation in the dialogue panel, step by step: OnBefore, the line (a player agent speaks as the user),
    // then Continue or WaitTime, OnAfter; onFinished once the last step is done.
    internal static class DialogueManager
    {
        internal static void StartDialogue(QuestDialogueData dialogue, Action onFinished)
        {
            DialogueManagerBaseInternal.SetupInstance();
            PlayStep(dialogue, 0, onFinished);
        }

        private static void PlayStep(QuestDialogueData dialogue, int index, Action onFinished)
        {
            DialogueManagerBaseInternal panel = DialogueManagerBaseInternal.Instance;
            if (dialogue == null || dialogue.Steps == null || index >= dialogue.Steps.Length)
            {
                panel.Clear();
                if (onFinished != null) onFinished();
                return;
            }
            QuestDialogueStep step = dialogue.Steps[index];
            QuestDialogueAgent agent = dialogue.Agents != null && step.Agent >= 0 && step.Agent < dialogue.Agents.Length ? dialogue.Agents[step.Agent] : null;
            string speaker = agent == null ? "" : agent.IsPlayer ? Session.UserName : agent.Name;
            if (step.OnBefore != null) step.OnBefore.Invoke();
            Action next = () =>
            {
                if (step.OnAfter != null) step.OnAfter.Invoke();
                PlayStep(dialogue, index + 1, onFinished);
            };
            panel.Set(speaker, step.Text, step.WaitOnContinue, step.WaitOnContinue ? next : null);
            if (!step.WaitOnContinue) panel.StartCoroutine(AfterWait(step.WaitTime, next));
        }

        private static IEnumerator AfterWait(float seconds, Action next)
        {
            yield return new WaitForSeconds(seconds);
            next();
        }
    }

    // Fills the placeholders of quest texts (%PLAYER%: the user's name).
    internal static class PlaceholderHolder2
    {
        internal static string ReplacePlaceholders(string text)
        {
            return text.Replace("%PLAYER%", Session.UserName);
        }
    }
}
