/*
 * Gives Lua scripts network messaging through their runtime. Messages go out as strings, with
 * tables turned into JSON first. Shard properties are written through the runtime and read back
 * from the room properties. Subscribing hooks both of the runtime's receive events, and any
 * message that matches is queued as a Call on the runtime's action queue.
 */
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Serialization.Json;
using TeldeVik.Scripting.Scene;

namespace TeldeVik.Scripting.Network
{
    public class SNetworkMessage
    {
        public string Key;
        public DynValue Message;
    }

    public class SNetwork
    {
        private readonly SScript script;

        public SNetwork(SScript sScript)
        {
            script = sScript;
        }

        public void SendNetworkMessage(string key, string value)
        {
            script.runtime.SendNetworkMessage(key, value);
        }

        public void SendNetworkMessage(string key, Table value)
        {
            // The table is converted to a JSON string, so the receiver gets text rather than a
            // table.
            script.runtime.SendNetworkMessage(key, JsonTableConverter.TableToJson(value));
        }

        public void SetShardProperty(string key, string value)
        {
            script.runtime.SendNetworkProperty(key, value);
        }

        public string GetShardProperty(string key)
        {
            object value;
            // Looks the key up with an "us_" prefix. The result is null when the key is absent or
            // its value is not a string.
            return NetworkBaseInternal.RoomProperties.TryGetValue("us_" + key, out value) ? value as string : null;
        }

        public void SubscribeToNetwork(string key, Closure callback)
        {
            var runtime = script.runtime;
            // Each call adds a further pair of handlers and none are removed, so subscribing the
            // same key twice runs the callback twice for each message.
            runtime.OnRecieveNetworkMessage += (k, v) =>
            {
                if (k == key)
                {
                    // The Lua callback is queued rather than called inside the event handler, so
                    // it runs whenever the runtime processes its queue.
                    runtime.EnqueueAction(() => callback.Call(new SNetworkMessage { Key = k, Message = DynValue.FromObject(runtime.CurrentScript, v) }), App.ActionKind.Call);
                }
            };
            runtime.OnRecieveNetworkMessage2 += (k, t) =>
            {
                if (k == key)
                {
                    runtime.EnqueueAction(() => callback.Call(new SNetworkMessage { Key = k, Message = DynValue.NewTable(t) }), App.ActionKind.Call);
                }
            };
        }
    }
}
