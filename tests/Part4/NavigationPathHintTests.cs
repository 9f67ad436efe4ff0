/*
 * Logs in and builds a three-step quest whose later two steps each name a destination transform.
 * The quest is then started at step 1 and then at step 2, and each time exactly one route marker
 * must exist, named after the step and placed at its destination. The route is cleared at the end.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A quest step with a destination marks it with the route marker (NavigationPathHint); the next such step moves it.
[Collection("PlayMode")]
public class NavigationPathHintTests
{
	[Fact]
	public void EachQuestStepWithADestinationPutsTheRouteMarkerThere()
	{
		UIHost.LogIn();
		var quest = new GameObject("Tour").AddComponent<QuestDesignerBaseInternal>();
		Transform Area(string name, Vector3 at) { var a = new GameObject(name).transform; a.position = at; return a; }
		quest.Steps = new[] { new QuestDesignerStep { Name = "Start", Hint = "" },
			new QuestDesignerStep { Name = "Gate", Hint = "Walk to the gate", DestinationArea = Area("Gate", new Vector3(10, 0, 5)) },
			new QuestDesignerStep { Name = "Pier", Hint = "Then the pier", DestinationArea = Area("Pier", new Vector3(-8, 0, 30)) } };
		foreach (var (step, at) in new[] { (1, new Vector3(10, 0, 5)), (2, new Vector3(-8, 0, 30)) })
		{
			quest.Init(10, step);
			var marker = Object.FindObjectsOfType<NavigationPathHintBaseInternal>();
			// Single shows that starting step 2 moved the existing marker instead of adding a
			// second one.
			Assert.Single(marker);
			Assert.Equal(("Route - Quest - " + quest.Steps[step].Name, at), (marker[0].name, marker[0].transform.position));
			PlayMode.Frame();
		}
		HintManager.RemoveCurrentRoute();
	}
}
