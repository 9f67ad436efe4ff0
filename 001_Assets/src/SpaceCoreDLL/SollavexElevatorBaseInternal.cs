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
 [AddComponentMenu("")] public class SollavexElevatorBaseInternal : MonoBehaviour
{
	public ElevatorFloorBaseInternal Elevator;

	public GameObject L1;
	public GameObject L2;
	public GameObject R1;
	public GameObject R2;

	public int ElevatorCounter;
	public float ElevatorHeight = 68;
	public float ElevatorSpeed = 1;

	private Vector3 OpenL1, OpenL2, OpenR1, OpenR2;
	private Vector3 CloseL1, CloseL2, CloseR1, CloseR2;
	private Vector3 LiftBottom, LiftTop;

	public bool LiftMoving;
	public int TargetFloor;

	
	private void Start () 
	{
		LiftBottom = Elevator.transform.position;
		LiftTop = Elevator.transform.position + Elevator.transform.forward * ElevatorHeight;

		CloseL1 = L1.transform.position;
		CloseL2 = L2.transform.position;
		CloseR1 = R1.transform.position;
		CloseR2 = R2.transform.position;

		OpenL1 = L1.transform.position + L1.transform.right * -3;
		OpenR1 = R1.transform.position + R1.transform.right * -3;
		OpenL2 = L2.transform.position + L2.transform.right * -7;
		OpenR2 = R2.transform.position + R2.transform.right * -7;
		
	}
	private void Update()
	{
		bool doorOpen = Elevator.transform.position.InRange(LiftTop, 10 * ElevatorSpeed);
		if (doorOpen)
		{
			if (!L1.transform.position.InRange(OpenL1, 0.01f))
			{
				L1.transform.position = Vector3.MoveTowards(L1.transform.position, OpenL1, 1f * Time.deltaTime);
				L2.transform.position = Vector3.MoveTowards(L2.transform.position, OpenL2, 2.2f * Time.deltaTime);
				R1.transform.position = Vector3.MoveTowards(R1.transform.position, OpenR1, 1f * Time.deltaTime);
				R2.transform.position = Vector3.MoveTowards(R2.transform.position, OpenR2, 2.2f * Time.deltaTime);
			}
		}
		else
		{
			if (!L1.transform.position.InRange(CloseL1, 0.01f))
			{
				L1.transform.position = Vector3.MoveTowards(L1.transform.position, CloseL1, 1f * Time.deltaTime);
				L2.transform.position = Vector3.MoveTowards(L2.transform.position, CloseL2, 2.5f * Time.deltaTime);
				R1.transform.position = Vector3.MoveTowards(R1.transform.position, CloseR1, 1f * Time.deltaTime);
				R2.transform.position = Vector3.MoveTowards(R2.transform.position, CloseR2, 2.5f * Time.deltaTime);
			}
		}

		if (LiftMoving)
		{
			if (TargetFloor == 0)
			{
				Elevator.transform.position = Vector3.MoveTowards(Elevator.transform.position, LiftBottom, ElevatorSpeed * Time.deltaTime);
				if (Elevator.transform.position.InRange(LiftBottom, 0.01f))
				{
					LiftMoving = false;
				}
			}
			
			if (TargetFloor == 1)
			{
				Vector3 prev = Elevator.transform.position;
				Elevator.transform.position = Vector3.MoveTowards(Elevator.transform.position, LiftTop, ElevatorSpeed * Time.deltaTime);
				Elevator.ApplyForce(Elevator.transform.position - prev);
				if (Elevator.transform.position.InRange(LiftTop, 0.01f))
				{
					LiftMoving = false;
				}

			}
		}
	}

}
