/*
 * Waits five frames and then checks every frame until both a current world and a main camera
 * exist. Once they do, it runs four startup steps in order, a single time. ComponentQuery<T>
 * supplies selectors for the root objects of a scene and for the T components under an object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace App
{
	internal static partial class StartupHelpers
	{
		private sealed class WaitForCameraCoroutine : IEnumerator<object>, IDisposable, IEnumerator
		{
			private int state;

			private object current;

			object IEnumerator<object>.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}

			object IEnumerator.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}

			[DebuggerHidden]
			public WaitForCameraCoroutine(int state)
			{
				this.state = state;
			}

			void IDisposable.Dispose()
			{
			}

			void IEnumerator.Reset()
			{
				throw new NotSupportedException();
			}

			bool IEnumerator.MoveNext()
			{
				// States 0 to 4 each yield null, one frame apiece; states 5 and 6 drop through to
				// the readiness check.
				switch (this.state)
				{
				case 0:
					this.state = -1;
					this.current = null;
					this.state = 1;
					return true;
				case 1:
					this.state = -1;
					this.current = null;
					this.state = 2;
					return true;
				case 2:
					this.state = -1;
					this.current = null;
					this.state = 3;
					return true;
				case 3:
					this.state = -1;
					this.current = null;
					this.state = 4;
					return true;
				case 4:
					this.state = -1;
					this.current = null;
					this.state = 5;
					return true;
				case 5:
				case 6:
					this.state = -1;
					break;
				default:
					return false;
				}
				// While either is missing, it yields another frame and comes back in state 6, with
				// no retry limit.
				if (WorldManager.GetCurrent() == null || CameraManager.MainCamera == null)
				{
					this.current = null;
					this.state = 6;
					return true;
				}
				// These run in sequence once, and then the enumerator ends; state stays -1, so any
				// later MoveNext hits the default case and returns false.
				StartupHelpers.RunStartupStep1();
				StartupHelpers.RunStartupStep2();
				StartupHelpers.RunStartupStep3();
				StartupHelpers.RunStartupStep4();
				return false;
			}
		}

		[Serializable]
		private sealed class ComponentQuery<T>
		{
			public static readonly StartupHelpers.ComponentQuery<T> Instance;

			public static Func<Scene, IEnumerable<GameObject>> sceneRootsSelector;

			public static Func<GameObject, IEnumerable<T>> childComponentsSelector;

			static ComponentQuery()
			{
				StartupHelpers.ComponentQuery<T>.Instance = new StartupHelpers.ComponentQuery<T>();
			}

			public ComponentQuery()
			{
			}

			internal IEnumerable<GameObject> GetRootObjects(Scene scene)
			{
				return scene.GetRootGameObjects();
			}

			internal IEnumerable<T> GetComponentsInChildren(GameObject gameObject)
			{
				// Includes the object's own components and, by default, skips inactive children.
				return gameObject.GetComponentsInChildren<T>();
			}
		}
	}
}
