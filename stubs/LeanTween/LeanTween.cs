using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    public GameObject trans;
    public float from, to, time, passed;
    public Action<float> onUpdate;

    internal bool Step(float dt)
    {
        passed = Mathf.Min(passed + dt, time);
        onUpdate?.Invoke(time <= 0f ? to : Mathf.Lerp(from, to, passed / time));
        return passed >= time;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> s_tweens = new List<LTDescr>();
    static LeanTweenRunner s_runner;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        if (s_runner == null)
        {
            s_tweens.Clear();
            s_runner = new GameObject("~LeanTween").AddComponent<LeanTweenRunner>();
        }
        var d = new LTDescr { trans = gameObject, onUpdate = callOnUpdate, from = from, to = to, time = time };
        s_tweens.Add(d);
        return d;
    }

    public static void cancel(GameObject gameObject)
    {
        s_tweens.RemoveAll(d => d.trans == gameObject);
    }

    internal static void Update(float dt)
    {
        foreach (var d in s_tweens.ToArray())
            if (d.trans == null || d.Step(dt)) s_tweens.Remove(d);
    }
}

public class LeanTweenRunner : MonoBehaviour
{
    void Update()
    {
        LeanTween.Update(Time.deltaTime);
    }
}
