// Part of the Unity engine stand-in (editor side).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEditor.StandIn
{
	// Answers that the stand-in gives in place of the user (dialogs, file panels, pop-up menus).
	public static class Answers
	{
		public static bool Dialog = true;
		public static int DialogComplex = 0;
		public static string Panel = "";
		public static int MenuChoice = -1;
	}

	// Runs [MenuItem] and [InitializeOnLoadMethod] methods found in the loaded assemblies, and draws open editor windows.
	public static class Menu
	{
		// The editor loads the project's script assemblies before it looks for menus and editors.
		static readonly string[] ScriptAssemblies = { "Assembly-CSharp", "Assembly-CSharp-Editor" };

		internal static IEnumerable<Type> AllTypes()
		{
			foreach (var name in ScriptAssemblies)
				try { Assembly.Load(name); } catch (System.IO.FileNotFoundException) { }
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.IsDynamic) continue;
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in types) yield return t;
			}
		}

		static IEnumerable<MethodInfo> StaticMethods()
		{
			const BindingFlags F = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			return AllTypes().SelectMany(t => { try { return t.GetMethods(F); } catch { return new MethodInfo[0]; } })
				.Where(m => { try { m.GetCustomAttributes<MenuItem>(); return true; } catch (TypeLoadException) { return false; } });
		}

		// "Space/Snapshot... %#a" -> "Space/Snapshot..." (drops the hotkey part).
		static string Plain(string path)
		{
			int i = path.LastIndexOf(' ');
			if (i > 0 && i + 1 < path.Length && "%#&_".IndexOf(path[i + 1]) >= 0) path = path.Substring(0, i);
			return path.Trim();
		}

		// Methods of assemblies whose attribute types don't load (test runners) have no menu items.
		static IEnumerable<MenuItem> Items(MethodInfo m)
		{
			try { return m.GetCustomAttributes<MenuItem>(); }
			catch (TypeLoadException) { return new MenuItem[0]; }
		}

		public static IEnumerable<string> Paths()
		{
			return StaticMethods().SelectMany(m => Items(m).Where(a => !a.validate).Select(a => Plain(a.menuItem)));
		}

		public static bool Run(string path)
		{
			path = Plain(path);
			foreach (var m in StaticMethods())
			{
				if (!Items(m).Any(a => !a.validate && Plain(a.menuItem) == path)) continue;
				m.Invoke(null, m.GetParameters().Length == 0 ? null : new object[m.GetParameters().Length]);
				return true;
			}
			return false;
		}

		public static void RunInitializeOnLoad()
		{
			foreach (var m in StaticMethods().Where(m => m.IsDefined(typeof(InitializeOnLoadMethodAttribute))).ToList())
				m.Invoke(null, null);
		}

		// Calls each open window's OnGUI once (the caller sets up the IMGUI event, as for any OnGUI).
		public static void DrawWindows()
		{
			foreach (var w in EditorWindow.open.ToList()) Call(w, "OnGUI");
		}

		internal static void Call(object target, string message)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) { m.Invoke(target, null); return; }
			}
		}
	}
}
