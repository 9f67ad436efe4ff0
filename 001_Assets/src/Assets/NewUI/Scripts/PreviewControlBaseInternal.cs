/*
 * Orbits a camera around a preview target. InitCameraOrbit takes the orbit component's camera, or
 * else the main camera, and derives yaw, pitch and distance from where that camera stands. Each
 * PreviewUpdate turns a mouse drag into yaw and look height and the scroll wheel into distance,
 * and moves the camera only after a change. DisposalCameraOrbit puts the main camera back where it
 * started.
 */
using UnityEngine;

[AddComponentMenu("")]
public class PreviewControlBaseInternal : MonoBehaviour
{
	public float RotateSpeed = 5f;
	public float ZoomSpeed = 2f;

	private GameObject _target;
	private Transform _camera;
	private bool _ownCamera;
	private Vector3 _cameraStartPos;
	private Quaternion _cameraStartRot;
	private float _height, _minHeight, _maxHeight, _minDistance, _maxDistance;
	/// <summary>
	/// _lookHeight is a fraction of _height, kept between the min and max heights; Center raises
	/// the target's position by _height times it.
	/// </summary>
	private float _lookHeight, _yaw, _pitch, _distance;
	private bool _dirty;

	public void InitCameraOrbit(GameObject target, float height, CameraOrbitBaseInternal orbit, float minHeight = 0f, float maxHeight = 1f, float minDistance = 0.6f, float maxDistance = 8f)
	{
		DisposalCameraOrbit();
		Camera main = orbit == null ? CameraManager.MainCamera : null;
		_camera = orbit != null ? orbit.transform : (main != null ? main.transform : null);
		if (target == null || _camera == null)
			return;
		_target = target;
		_ownCamera = orbit == null;
		_cameraStartPos = _camera.position;
		_cameraStartRot = _camera.rotation;
		_height = height;
		_minHeight = minHeight;
		_maxHeight = maxHeight;
		_minDistance = minDistance;
		_maxDistance = maxDistance;
		// Starts halfway; with the defaults 0 and 1, the camera looks at half of height.
		_lookHeight = (minHeight + maxHeight) * 0.5f;
		Vector3 offset = _camera.position - Center;
		_distance = Mathf.Clamp(offset.magnitude, minDistance, maxDistance);
		_yaw = Mathf.Atan2(offset.x, offset.z) * Mathf.Rad2Deg;
		// The camera's elevation gives the pitch; it is skipped when the camera sits on the
		// center, where dividing by a zero length would fail.
		_pitch = offset.sqrMagnitude > 0f ? Mathf.Asin(Mathf.Clamp(offset.y / offset.magnitude, -1f, 1f)) * Mathf.Rad2Deg : 0f;
		// A camera exactly on the center is moved into place on the first PreviewUpdate.
		_dirty = offset.sqrMagnitude == 0f;
	}

	public void DisposalCameraOrbit()
	{
		if (_ownCamera && _camera != null)
		{
			_camera.position = _cameraStartPos;
			_camera.rotation = _cameraStartRot;
		}
		_target = null;
		_camera = null;
		_ownCamera = false;
	}

	public void TargetUpdate()
	{
		_dirty = true;
	}

	public void PreviewUpdate()
	{
		if (_target == null || _camera == null)
			return;
		if (Input.GetMouseButton(0))
		{
			float dx = Input.GetAxis("Mouse X"), dy = Input.GetAxis("Mouse Y");
			if (dx != 0f || dy != 0f)
			{
				_yaw += dx * RotateSpeed;
				// A vertical drag moves the look point, not the pitch; dy 1 with RotateSpeed 5
				// lowers _lookHeight by 0.1.
				_lookHeight = Mathf.Clamp(_lookHeight - dy * 0.02f * RotateSpeed, _minHeight, _maxHeight);
				_dirty = true;
			}
		}
		float scroll = Input.GetAxis("Mouse ScrollWheel");
		if (scroll != 0f)
		{
			_distance = Mathf.Clamp(_distance - scroll * ZoomSpeed, _minDistance, _maxDistance);
			_dirty = true;
		}
		if (!_dirty)
			return;
		_dirty = false;
		Vector3 center = Center;
		_camera.position = center + Quaternion.Euler(-_pitch, _yaw, 0f) * (Vector3.forward * _distance);
		_camera.LookAt(center);
	}

	private Vector3 Center
	{
		get { return _target.transform.position + Vector3.up * (_height * _lookHeight); }
	}
}
