/*
 * Sets up a quest designer with an ID, a title, a reward, two dependency IDs and two steps, the
 * second a location visit at a gate transform. It exports the quest with GetQuestData and parses
 * the XML back into a Quest through Serialization.ConvertNode. It checks the values field by
 * field, then exports the quest again as a temporary quest.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A quest definition exported to XML (GetQuestData) reads back as the Quest the client gets from the server.
[Collection("PlayMode")]
public class QuestExportTests
{
	[Fact]
	public void ExportedQuestReadsBackWithItsStepsAndDependencies()
	{
		PlayMode.Reset();
		var quest = new GameObject("Tour").AddComponent<QuestDesignerBaseInternal>();
		quest.QuestID = 6602;
		quest.QuestTitle = "Tour";
		quest.RewardValue = 30;
		quest.QuestDependencyIDs = new[] { 3, 4 };
		var gate = new GameObject("Gate").transform;
		gate.position = new Vector3(10, 0, 5);
		quest.Steps = new[] { new QuestDesignerStep { Name = "Start" },
			new QuestDesignerStep { Name = "Gate", Hint = "Walk to the gate", Type = QuestDesignerStep.StepType.VisitLocation, DestinationArea = gate } };
		var doc = new XmlDocument();
		doc.LoadXml(quest.GetQuestData());
		Quest read = Serialization.ConvertNode<Quest>(doc.DocumentElement);
		// The dependency array { 3, 4 } comes back as the comma-joined string "3,4".
		Assert.Equal((6602, "Tour", 30, "3,4"), (read.QuestID, read.Name, read.RewardValue, read.DependencyIDs));
		Assert.Equal(2, read.StepArray.Length);
		// The first step has no destination area, so its position reads back empty, while the
		// second carries the gate's Vector3.ToString() text.
		Assert.Equal(("Gate", 14, "Walk to the gate", gate.position.ToString(), ""), (read.StepArray[1].Name, read.StepArray[1].Type, read.StepArray[1].Hint,
			read.StepArray[1].Position, read.StepArray[0].Position));

		quest.Type = QuestDesignerBaseInternal.QuestType.TemporaryQuest;   // a temporary quest gives no reward
		doc.LoadXml(quest.GetQuestData());
		Assert.Equal(-1, Serialization.ConvertNode<Quest>(doc.DocumentElement).RewardValue);
	}
}
