// Part of the Unity engine stand-in: the animator holds its parameters, state and IK goals; nothing is animated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
	public enum AvatarIKHint { LeftKnee = 0, RightKnee = 1, LeftElbow = 2, RightElbow = 3 }
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum HumanBodyBones {
		Hips = 0, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
		LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
		LeftToes, RightToes, LeftEye, RightEye, Jaw, UpperChest = 54, LastBone = 55
	}

	public class AnimatorControllerParameter {
		public string name;
		public AnimatorControllerParameterType type;
		public int nameHash { get { return Animator.StringToHash(name); } }
	}

	public struct AnimatorStateInfo {
		internal int hash;
		internal float time, len;
		public int shortNameHash { get { return hash; } }
		public int fullPathHash { get { return hash; } }
		public float normalizedTime { get { return time; } }
		public float length { get { return len; } }
		public float speed { get { return 1f; } }
		public bool loop { get { return true; } }
		public bool IsName(string name) { return hash == Animator.StringToHash(name); }
	}

	public class Avatar : Object {
		public bool isHuman { get { return true; } }
		public bool isValid { get { return true; } }
	}

	public class Animator : Behaviour {
		readonly Dictionary<int, AnimatorControllerParameter> pars = new Dictionary<int, AnimatorControllerParameter>();
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
		readonly Dictionary<int, (Vector3 p, Quaternion r, float pw, float rw)> ik = new Dictionary<int, (Vector3, Quaternion, float, float)>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public Avatar avatar;
		public float speed = 1f, playbackTime;
		public bool applyRootMotion;
		public AnimatorCullingMode cullingMode;
		public bool isHuman { get { return avatar != null && avatar.isHuman; } }
		public float leftFeetBottomHeight { get { return 0f; } }
		public float rightFeetBottomHeight { get { return 0f; } }
		public AnimatorControllerParameter[] parameters { get { return pars.Values.ToArray(); } }

		// djb-style hash standing in for Unity's state/parameter name hash.
		public static int StringToHash(string name) {
			unchecked { int h = 5381; foreach (char c in name ?? "") h = h * 33 ^ c; return h; }
		}

		/// <summary>
		/// Setting an unknown parameter creates it, while Unity only warns that the parameter does
		/// not exist and ignores the call.
		/// </summary>
		void Set(int id, object v, AnimatorControllerParameterType t, string name) {
			if (!pars.ContainsKey(id)) pars[id] = new AnimatorControllerParameter { name = name ?? "#" + id, type = t };
			values[id] = v;
		}
		T Get<T>(int id) { object v; return values.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

		public void SetFloat(string name, float value) { Set(StringToHash(name), value, AnimatorControllerParameterType.Float, name); }
		public void SetFloat(int id, float value) { Set(id, value, AnimatorControllerParameterType.Float, null); }
		/// <summary>
		/// dampTime and deltaTime are ignored, so the value jumps at once rather than easing toward
		/// it as in Unity.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetBool(string name, bool value) { Set(StringToHash(name), value, AnimatorControllerParameterType.Bool, name); }
		public void SetBool(int id, bool value) { Set(id, value, AnimatorControllerParameterType.Bool, null); }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetInteger(string name, int value) { Set(StringToHash(name), value, AnimatorControllerParameterType.Int, name); }
		public void SetInteger(int id, int value) { Set(id, value, AnimatorControllerParameterType.Int, null); }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		/// <summary>
		/// The trigger stays set until ResetTrigger, since no transition ever consumes it as
		/// Unity's state machine would.
		/// </summary>
		public void SetTrigger(string name) { Set(StringToHash(name), true, AnimatorControllerParameterType.Trigger, name); }
		public void SetTrigger(int id) { Set(id, true, AnimatorControllerParameterType.Trigger, null); }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { if (values.ContainsKey(id)) values[id] = false; }
		public bool IsParameterControlledByCurve(string name) { return false; }
		public bool IsParameterControlledByCurve(int id) { return false; }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer, float normalizedTime) {
			states[layer < 0 ? 0 : layer] = new AnimatorStateInfo { hash = stateNameHash, time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, len = 1f };
		}
		public void PlayInFixedTime(string stateName) { Play(stateName); }
		public void PlayInFixedTime(string stateName, int layer) { Play(stateName, layer); }
		public void PlayInFixedTime(string stateName, int layer, float fixedTime) { Play(stateName, layer, fixedTime); }
		/// <summary>
		/// Crossfades switch state at once with no transition, so IsInTransition stays false,
		/// unlike Unity's blend over transitionDuration.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer, float fixedTime) { Play(stateName, layer, fixedTime); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			AnimatorStateInfo s;
			return states.TryGetValue(layerIndex, out s) ? s : new AnimatorStateInfo { len = 1f };
		}
		public bool IsInTransition(int layerIndex) { return false; }
		/// <summary>
		/// Only the name Base Layer is known; Unity looks up every layer of the controller.
		/// </summary>
		public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
		public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : null; }
		public float GetLayerWeight(int layerIndex) { float w; return layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public void StartPlayback() { }
		public void StopPlayback() { }
		/// <summary>
		/// Time never advances: normalizedTime keeps the value Play set, whereas Unity's Update
		/// steps the animator by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }

		// Bones come from the avatar's hierarchy: a child transform named after the bone, if any.
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) {
			string n = humanBoneId.ToString();
			foreach (var t in GetComponentsInChildren<Transform>(true))
				if (t.name == n || t.name.EndsWith(":" + n) || t.name.EndsWith(" " + n)) return t;
			return null;
		}

		(Vector3 p, Quaternion r, float pw, float rw) Ik(AvatarIKGoal g) {
			(Vector3, Quaternion, float, float) v;
			return ik.TryGetValue((int)g, out v) ? v : (transform.position, transform.rotation, 0f, 0f);
		}
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { var v = Ik(goal); v.p = goalPosition; ik[(int)goal] = v; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { var v = Ik(goal); v.r = goalRotation; ik[(int)goal] = v; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { var v = Ik(goal); v.pw = value; ik[(int)goal] = v; }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { var v = Ik(goal); v.rw = value; ik[(int)goal] = v; }
		public Vector3 GetIKPosition(AvatarIKGoal goal) { return Ik(goal).p; }
		public Quaternion GetIKRotation(AvatarIKGoal goal) { return Ik(goal).r; }
		public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { }
		public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) { }
	}
}
