/*
 * A Startable step that spawns an avatar effect at the local player or at the NPC and passes it
 * both transforms, with the focused one first. It reports completion after Duration seconds, and
 * aborting destroys the spawned effect.
 */
using UnityEngine;
using App;

[AddComponentMenu("")]
public class StartableAvatarEffectBaseInternal : Startable
{
	public AvatarEffectBaseInternal Effect;
	public GameObject NPC;
	public float Duration;
	public bool HidePlayer;
	public bool PlayerFocused;
	private GameObject _instantiate;
	private float _timeFinished;
	private GameObject _hook;

	private Vector3 _playerPos;

	protected override void StartableStart()
	{
		var obj = Effect.gameObject;
		var pos = PlayerFocused ? WorldManager.GetLocalPlayer().transform.position : NPC.transform.position;
		var instantiate = ObjectSpawner.FillArray(obj, pos, PlayerFocused ? WorldManager.GetLocalPlayer().transform.rotation : NPC.transform.rotation);
		var comp = instantiate.GetComponent<AvatarEffectBaseInternal>();
		comp.ManualStart = true;
		comp.Participating = true;
		
		if(PlayerFocused)
		{
			comp.SetParameters(WorldManager.GetLocalPlayer().transform, NPC.transform);
		}
		else
		{
			comp.SetParameters(NPC.transform, WorldManager.GetLocalPlayer().transform);
		}
		
		_timeFinished = Time.time + Duration;
		_instantiate = instantiate;
	}
	
	public void Update()
	{
		// _timeFinished starts at 0 and becomes -1 after firing, so the callback runs once per
		// start; for example, started at 10 s with Duration 5, it fires on the first frame after
		// 15 s.
		if(_timeFinished < Time.time)
		{
			if(_timeFinished > 0f)
			{
				_timeFinished = -1;
				EndCallBack(true);
			}
		}
	}
	
	protected override void StartableAbort()
	{
		if(_instantiate != null)
		{
			UnityEngine.Object.Destroy(_instantiate);
		}
	}
}
