/*
 * Each frame, this sets the trail's lifetime from the root body's unnormalised forward speed. With
 * the defaults and MinTime 0, a speed of 0.8 gives InverseLerp 0.5 and a time of 0.25.
 */
using UnityEngine;

[AddComponentMenu("")]
public class TrailForwardVelocityBaseInternal : MonoBehaviour
{
	public float MinDot = .6f;
	public float MaxTime = .5f;
	
	public float MinTime;
	
	private TrailRenderer _trailRenderer;

	public void Start()
	{
		_trailRenderer = GetComponent<TrailRenderer>();
	}
	
	public void Update()
	{
		var dot = Vector3.Dot(transform.root.GetComponent<Rigidbody>().velocity, transform.root.forward);
		_trailRenderer.time = Mathf.Lerp(MinTime, MaxTime, Mathf.InverseLerp(MinDot, 1, dot));
	}
}
