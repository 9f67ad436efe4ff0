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
 [AddComponentMenu("")] public class WanderingNPCBaseInternal : MonoBehaviour
{
	public bool Wander = true;
	public float MaxWanderDistance = 30f;
	public float RotateSpeed = 1f;
	public float MoveSpeed = 1f;
	
	public Vector3 StartPosition;
	public Vector3 TargetPosition;
	public Vector3 TargetRotation;
	public int AvatarBodyID;

	private CharacterController _controller;
	private float _lastZero;

	private AvatarLoaderBaseInternal _appearance ;

	public void Start()
	{
		
		_appearance = GetComponent<AvatarLoaderBaseInternal>();
		if (_appearance == null)
		{
			_appearance = gameObject.AddComponent<AvatarLoaderBaseInternal>();
		}
		_appearance.OnLoadSkeleton += AppearanceOnOnLoadSkeleton;
		_appearance.LoadAvatar((uint)AvatarBodyID);

		Renderer renderer1 = GetComponent<Renderer>();
		if (renderer1 != null)
			renderer1.enabled = false;
		StartPosition = this.transform.position;

		_controller = GetComponent<CharacterController>();
		if (Wander)
			FindNewTarget();
	}

	private void AppearanceOnOnLoadSkeleton(GameObject obj)
	{
		AnimationClip clip = null;
		if (_appearance.Details.Skeleton == Constants.AvatarSkeletonType.Alternate)
		{
			clip = AnimationManager.Get("WalkFwd");
		}
		else
		{
			clip = AnimationManager.Get("walking");
		}

		if (clip == null)
		{
			return;
		}
		clip.wrapMode = WrapMode.Loop;

		AvatarAnimatorBaseInternal anim = obj.GetComponent<AvatarAnimatorBaseInternal>();
		if (anim == null)
		{
			anim = obj.AddComponent<AvatarAnimatorBaseInternal>();
		}
		float time = anim.PlayAnimation(clip);
	}

	private void FindNewTarget()
	{
		int iter = 0;
		bool done = false;
		_lastZero = Time.time;

		while (!done)
		{
			iter++;
			Vector2 pt = Random.insideUnitCircle;
			TargetPosition = new Vector3(StartPosition.x + (pt.x * (float) MaxWanderDistance), StartPosition.y,
				StartPosition.z + (pt.y * (float) MaxWanderDistance));

			RaycastHit hit;
			done = !Physics.SphereCast(this.transform.position, 1, TargetPosition - this.transform.position, out hit,
				Vector3.Distance(TargetPosition, this.transform.position));

			if (iter > 30)
			{
				this.transform.position = StartPosition;
				Debug.LogWarning("Wandering NPC had to be reset to continue pathing - appeared to be stuck.");
				break;
			}
		}
	}

	public void Update()
	{
		if (!Wander)
			return;
		
			Vector3 localTarget = new Vector3(TargetPosition.x, StartPosition.y, TargetPosition.z);
			Vector3 pos = new Vector3(transform.position.x, StartPosition.y, transform.position.z);

			TargetRotation = Quaternion.LookRotation((localTarget - pos).normalized).eulerAngles;
			TargetRotation.x = 0;
			TargetRotation.z = 0;

			if (TargetPosition == Vector3.zero || pos.SqrDistance(localTarget) < 1)
			{
				FindNewTarget();
				return;
			}
			else if (_controller.velocity == Vector3.zero)
			{
				if (_lastZero < Time.time - 5)
				{
					FindNewTarget();
				}
			}
			else
			{
				_lastZero = Time.time;
			}

			//Rotate towards position
			Vector3 angle = this.transform.eulerAngles;
			angle.x = 0;
			angle.z = 0;
			Vector3 eu = new Vector3(0, Mathf.LerpAngle(angle.y, TargetRotation.y, RotateSpeed * Time.deltaTime), 0);
			transform.eulerAngles = eu;

			//Move Forward
			bool collisions = _controller.SimpleMove(transform.forward * MoveSpeed);

	}
}
