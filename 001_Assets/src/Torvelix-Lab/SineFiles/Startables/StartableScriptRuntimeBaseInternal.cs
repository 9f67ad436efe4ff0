/*
 * Startable driven by a custom script
 * This version uses Moon Sharp to interpret methods inside custom scripts
 * The start, update and abort methods named below are called on the linked runtime; the update method should return 'finished' or 'failed'
 */

using UnityEngine;
using ValviVik.Teldevik.Utility;
using MoonSharp.Interpreter;

public class StartableScriptRuntimeBaseInternal : Startable
{
     public ScriptingRuntimeBaseInternal LinkedRuntime;

    bool _active = false;

    public int CheckEveryNFrames = 30;

    [Comment("These should be defined in your script as global scope functions", 40f, false)]
    [Header("Script Methods")]
    public string AbortMethodName = "QuestAbort";
    public string StartMethodName = "QuestStart";
    public string UpdateMethodName = "QuestUpdate";

    protected override void StartableAbort()
    {
        _active = false;
        LinkedRuntime.CallScriptFunction(AbortMethodName);
        
    }

    protected override void StartableStart()
    {
        _active = true;
        LinkedRuntime.CallScriptFunction(StartMethodName);
    }

    /*
    * Control state
    */
    public void Update()
    {
        if (_active)
        {
            if (Time.frameCount % CheckEveryNFrames == 0)
            {
                DynValue result = LinkedRuntime.InvokeMethodNow(UpdateMethodName);
                if (result.String?.ToLowerInvariant() == "finished") // expect 'finished' or 'failed'
                {
                    _active = false;
                    EndCallBack(true);
                }
                else if (result.String?.ToLowerInvariant() == "failed")
                {
                    _active = false;
                    EndCallBack(false);
                }
            }

        }
    }

}
