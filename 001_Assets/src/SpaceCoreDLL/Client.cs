/*
 * A singleton created on first access that gives the local player's avatar controller, plus static
 * helpers to spawn an object and to read a render texture's pixels.
 */
using UnityEngine;

public class Client
{
	private static Client _instance;

	public static Client Instance
	{
		get { return _instance ?? (_instance = new Client()); }
	}

	public AvatarControllerBaseInternal AvatarController
	{
		// Read through WorldManager on every access, not cached.
		get { return App.WorldManager.GetPlayer().Controller; }
	}

	public static GameObject InstantiateLocalObject(GameObject template, Vector3 position, Quaternion? rotation = null)
	{
		return Object.Instantiate(template, position, rotation ?? Quaternion.identity);
	}

	public static Color32[] GetPixels(RenderTexture texture)
	{
		RenderTexture previous = RenderTexture.active;
		// ReadPixels reads from the active render texture, so it is switched in briefly and the
		// previous one is restored.
		RenderTexture.active = texture;
		// RGB24 has no alpha channel, so the returned colours all have alpha 255.
		Texture2D frame = new Texture2D(texture.width, texture.height, TextureFormat.RGB24, false);
		frame.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
		RenderTexture.active = previous;
		Color32[] pixels = frame.GetPixels32();
		Object.Destroy(frame);
		return pixels;
	}
}
