/*
 * At Start, loads a class from an assembly file in the streaming assets folder, adds it as a
 * component to the same GameObject, and calls any method named TeldevikConstruct on it with
 * InitialisationData and Objects. It runs only on standalone platforms, and outside the editor
 * only when the premium-grid check passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using App;
using UnityEngine;

public class ExternalComponentBaseInternal : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every instance; each assembly file is loaded at most once per
	/// process.
	/// </summary>
	internal static readonly Dictionary<string, Assembly> LoadedAssemblies = new Dictionary<string, Assembly>();

	public string AssemblyName;
	public string FullyQualifiedClassName;

	[Comment("If a method named TeldevikConstruct(string, UnityEngine.Object[]) exists, this will be passed shortly after Awake()", 40, false)]
	[Header("InitializationData")]
	public string InitialisationData;
	public UnityEngine.Object[] Objects;

    public void Start()
    {
        if (!PlatformChecks.IsStandalonePlatform())
        {
            return;
        }

        if (PlatformChecks.IsPremiumGrid() || Application.isEditor)
        {
            if (Application.isEditor)
            {
                Debug.Log("External Component: Loading " + FullyQualifiedClassName + " from " + AssemblyName);
            }
            Assembly A;
            // Keys are lower-cased, so names that differ only in case, such as Foo.dll and
            // foo.dll, share one loaded assembly.
            if (LoadedAssemblies.ContainsKey(AssemblyName.ToLowerInvariant()) == false)
            {
                A = Assembly.LoadFile(Path.Combine(Application.streamingAssetsPath, AssemblyName));
                LoadedAssemblies[AssemblyName.ToLowerInvariant()] = A;
            }
            else
            {
                A = LoadedAssemblies[AssemblyName.ToLowerInvariant()];
            }

            Type T = A.GetType(FullyQualifiedClassName);

            Component C = this.gameObject.AddComponent(T);

            // DeclaredOnly skips a TeldevikConstruct inherited from a base class. Every declared
            // overload with that name is invoked with the same two arguments, so an overload with
            // a different parameter list makes Invoke throw.
            foreach (MethodInfo MI in T.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
            {
                if (MI.Name == "TeldevikConstruct")
                {
                    var ret = MI.Invoke(C, new object[] { InitialisationData, Objects });

                    if (Application.isEditor)
                    {
                        Debug.Log("External Component: Invoked special constructor on " + FullyQualifiedClassName + " from " + AssemblyName, this.gameObject);
                    }
                }
            }
        }
    }
}
