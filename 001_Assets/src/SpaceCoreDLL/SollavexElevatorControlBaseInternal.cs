using System;
using UnityEngine;
using ValviVik.Teldevik.Utility;
using UnityEngine.SceneManagement;
using ValviVik.Teldevik;
using Ionic.Zip;
using UnityEngine.Networking;
using Random = UnityEngine.Random;
using UISystem = ValviVik.Teldevik.Utility.UISystem;
#if UNITY_EDITOR
using UnityEditor.Search;
#endif
using UnityEngine.Video;
 [AddComponentMenu("")] public class SollavexElevatorControlBaseInternal : MonoBehaviour
{
	public SollavexElevatorBaseInternal Elevator;
	public ElevatorBehaviour Behaviour;

	public int TargetFloor;

	public int[] FloorOrder = {0, 1};

	public enum ElevatorBehaviour
	{
		GoToFloor,
		CycleFloors
	}

	public void Start()
	{
		OnClick();
		ClickableBaseInternal click = gameObject.AddComponent<ClickableBaseInternal>();
		click.OnClick = delegate() {
			OnClick();
		};
	}

	private void OnClick()
	{
		if (Behaviour == ElevatorBehaviour.CycleFloors)
		{
			int target = FloorOrder[Elevator.ElevatorCounter++ % FloorOrder.Length];
			if (Elevator.TargetFloor != target)
			{
				Elevator.TargetFloor = target;
				Elevator.LiftMoving = true;
			}
		}
		if (Behaviour == ElevatorBehaviour.GoToFloor)
		{
			int target = TargetFloor;
			if (Elevator.TargetFloor != target)
			{
				Elevator.TargetFloor = target;
				Elevator.LiftMoving = true;
			}
		}
	}
	
}
