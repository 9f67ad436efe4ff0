using UnityEngine;

namespace App
{
	// Finds a skeleton's bones by name, in the order the names are given (null where a bone is missing).
	internal static class BoneMapper
	{
		internal static Transform[] GetBoneTransformsFromNames(Transform root, string[] names)
		{
			Transform[] all = root.GetComponentsInChildren<Transform>(true);
			Transform[] bones = new Transform[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				bones[i] = System.Array.Find(all, t => t.name == names[i]);
				if (bones[i] == null)
				{
					Debug.LogWarning("BoneMapper: no bone named " + names[i] + " under " + root.name);
				}
			}
			return bones;
		}

		internal static Transform[] FindTransformsByName(Transform root, string[] names)
		{
			return GetBoneTransformsFromNames(root, names);
		}
	}
}
