using UnityEngine;

namespace App
{
	internal static partial class StartupHelpers
	{
		/// <summary>
		/// Built on the first RunStartupSteps call and reused after that.
		/// </summary>
		private static CoRoutineExecutorBaseInternal executor;

		// After a region has loaded: waits until the world and the main camera exist, then runs the startup steps.
		internal static void RunStartupSteps()
		{
			if (executor == null)
			{
				executor = CoRoutineExecutorBaseInternal.Build("StartupHelpers");
			}
			// The wait routine starts at state 0.
			executor.RunRoutine(new WaitForCameraCoroutine(0));
		}

		// Settings: volumes, sensitivities and features from the player's preferences.
		internal static void RunStartupStep1()
		{
			GlobalSettings.Initialise();
		}

		// UI: the player's UI scale on every canvas.
		internal static void RunStartupStep2()
		{
			ValviVik.Teldevik.NewUI.Extend.ScalableCanvasBaseInternal.ApplyModifications();
		}

		// The loading screen goes.
		internal static void RunStartupStep3()
		{
			if (LoadingWinBaseInternal.Instance != null)
			{
				LoadingWinBaseInternal.Instance.HideLoadingSceneUI();
			}
		}

		/// <summary>
		/// Logs the region the startup steps ran in.
		/// </summary>
		internal static void RunStartupStep4()
		{
			Debug.Log("Startup complete in " + WorldManager.GetRegionName());
		}
	}
}
