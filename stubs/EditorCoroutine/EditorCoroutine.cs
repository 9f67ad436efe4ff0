// Stand-in for the outside library EditorCoroutine: only the members the project calls, written from its callers.
using System.Collections;
using UnityEditor;

// Steps a coroutine once per editor update until it ends (yielded values are not waited on).
public class EditorCoroutine
{
	readonly IEnumerator routine;

	EditorCoroutine(IEnumerator routine) { this.routine = routine; }

	public static EditorCoroutine start(IEnumerator routine)
	{
		var coroutine = new EditorCoroutine(routine);
		EditorApplication.update += coroutine.update;
		return coroutine;
	}

	void update()
	{
		if (!routine.MoveNext())
			EditorApplication.update -= update;
	}
}
