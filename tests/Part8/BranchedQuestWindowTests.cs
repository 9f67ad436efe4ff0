/*
 * Walks the quest node editor through the inspector button, adding a step, reserving quest IDs,
 * reordering and deleting steps, with Pass redrawing the open editor windows after each click so
 * the next button is found in GUI.Drawn.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class BranchedQuestWindowTests
{
	static void Pass() => GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);

	[Fact]
	public void QuestInspectorOpensTheNodeEditorWhichAddsStepsAndReservesAnId()
	{
		PlayMode.Reset();
		CuratorStatusWindowTests.Curator("BO43KEY");
		var quest = new GameObject("Quest").AddComponent<QuestDesignerBaseInternal>();
		quest.QuestTitle = "Lost Cat";
		quest.Steps = new[] { new QuestDesignerStep { Name = "Ask", NextStepIndex = -1 }, new QuestDesignerStep { Name = "Find", NextStepIndex = -1 } };
		Selection.activeGameObject = null;

		var inspector = Editor.CreateEditor(quest);
		GuiInput.RunPass(inspector.OnInspectorGUI);
		Assert.True(GuiInput.ClickButton("Open Quest Editor"));
		GuiInput.RunPass(inspector.OnInspectorGUI);
		Pass();
		// Each step is drawn as a window titled with its name and index.
		Assert.Equal(new[] { "Ask (0)", "Find (1)" }, GUI.Drawn.Where(c => c.Kind == "Window").Select(c => c.Text));

		Assert.True(GuiInput.ClickButton("Add Step"));
		Pass();
		Assert.Equal(3, quest.Steps.Length);
		Assert.Equal(-1, quest.Steps[2].NextStepIndex);
		Assert.True(GuiInput.ClickButton("Reserve"));
		Pass();
		int first = quest.QuestID;
		quest.QuestID = 0; // cleared: Reserve shows again
		Pass();
		Assert.True(GuiInput.ClickButton("Reserve"));
		Pass();
		Assert.Equal((true, first + 1), (first > 0, quest.QuestID)); // a new ID each time

		// Find (1) moves down past the new step, then the new step (now 1) is deleted.
		quest.Steps[2].Name = "Reward";
		// The windows are laid 340 apart, wider than their 320 width, so each arrow or Delete
		// click below lands on a single step.
		for (int i = 0; i < 3; i++) quest.Steps[i].CanvasPosition = new Rect(i * 340, 0, 320, 300); // dragged apart
		Pass();
		GuiInput.Click(GUI.Drawn.Last(c => c.Text == "▼").Rect.center);
		Pass();
		Assert.Equal(new[] { "Ask", "Reward", "Find" }, quest.Steps.Select(st => st.Name));
		UnityEditor.StandIn.Answers.Dialog = true;
		// The second Delete button belongs to the step at index 1, Reward after the move; the
		// dialog answer set above confirms the deletion.
		GuiInput.Click(GUI.Drawn.Where(c => c.Text == "Delete").ElementAt(1).Rect.center);
		Pass();
		Assert.Equal(new[] { "Ask", "Find" }, quest.Steps.Select(st => st.Name));
		EditorWindow.GetWindow<BranchedQuestWindow>().Close();
	}
}
