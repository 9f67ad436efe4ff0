// Part of the Unity engine stand-in: screen point onto a RectTransform's plane (a null camera is a screen-space overlay).
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = screenPoint;
			Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
			float enter;
			if (!new Plane(rect.rotation * Vector3.back, rect.position).Raycast(ray, out enter)) return false;
			worldPoint = ray.GetPoint(enter);
			return true;
		}
	}
}
