/*
 * Generic asset loader restricted to UnityEngine.Object types; as written, Load returns
 * default(T), which is null.
 */
using UnityEngine;

public class AssetPack {
	public T Load<T>(string path) where T : Object {
		return default(T);
	}
}
