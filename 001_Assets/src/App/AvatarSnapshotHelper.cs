/*
 * Captures a 256×256 snapshot of an avatar as a coroutine that Unity steps once per MoveNext call.
 * It waits one frame and then until end of frame. Next it renders the avatar through a temporary
 * camera into a temporary render texture and copies the pixels into a new Texture2D. On the
 * following step it passes that texture to onCaptured. Callers must set avatarObject and
 * onCaptured, and start the coroutine at state 0, for all steps to run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace App
{
	internal static partial class AvatarSnapshotHelper
	{
		private static CoRoutineExecutorBaseInternal coroutineExecutor;

		private sealed class AvatarSnapshotCoroutine : IEnumerator<object>, IDisposable, IEnumerator
		{
			/// <summary>
			/// Resume point: 0 is the start, 1 to 3 continue after a yield, and -1 marks running or
			/// finished. Any value outside 0 to 3 makes MoveNext return false at once.
			/// </summary>
			private int state;

			private object current;

			public GameObject avatarObject;

			public Action<Texture2D> onCaptured;

			private Texture2D snapshot;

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
			public AvatarSnapshotCoroutine(int state)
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
				int num = this.state;
				switch (num)
				{
				case 0:
					this.state = -1;
					this.current = null;
					this.state = 1;
					return true;
				case 1:
					this.state = -1;
					// Rendering and reading pixels is put off until the end of the frame, after
					// the frame's own rendering has finished.
					this.current = new WaitForEndOfFrame();
					this.state = 2;
					return true;
				case 2:
				{
					this.state = -1;
					GameObject obj = new GameObject("TempAvatar Camera");
					Camera cameraComponent = obj.AddComponent<Camera>();
					((Component)cameraComponent).transform.position = this.avatarObject.transform.position + this.avatarObject.transform.up * 0.5f;
					((Component)cameraComponent).transform.LookAt(this.avatarObject.transform.position);
					cameraComponent.fieldOfView = 60f;
					RenderTexture temporary = RenderTexture.GetTemporary(256, 256);
					// The current active render texture is saved so it can be restored once the
					// read is done; ReadPixels copies from whichever render texture is active.
					RenderTexture active = RenderTexture.active;
					RenderTexture.active = temporary;
					cameraComponent.targetTexture = temporary;
					cameraComponent.Render();
					this.snapshot = new Texture2D(256, 256, TextureFormat.RGB24, false, false);
					try
					{
						// If reading throws a SecurityException, it is only logged; Apply still
						// runs on the unread texture, and onCaptured still receives it.
						this.snapshot.ReadPixels(new Rect(0f, 0f, (float)((Texture)temporary).width, (float)((Texture)temporary).height), 0, 0, false);
					}
					catch (System.Security.SecurityException)
					{
						Debug.Log((object)"Unable to capture Avatar Snapshot due to SecurityException");
					}
					this.snapshot.Apply(false, false);
					((Behaviour)cameraComponent).enabled = false;
					UnityEngine.Object.Destroy((UnityEngine.Object)((Component)cameraComponent).gameObject);
					RenderTexture.active = active;
					temporary.Release();
					this.current = null;
					this.state = 3;
					return true;
				}
				case 3:
					this.state = -1;
					// The callback runs one step after the capture; a null onCaptured throws
					// NullReferenceException here.
					this.onCaptured(this.snapshot);
					break;
				}
				return false;
			}
		}
	}
}
