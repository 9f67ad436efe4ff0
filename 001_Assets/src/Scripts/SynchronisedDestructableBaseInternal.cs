/*
 * Destroys a shared object on all clients together. When the owner's copy is destroyed, it
 * broadcasts SynchroDestruct with its channel, and copies not owned locally whose channel matches
 * run OnExternalDestroy and then destroy their GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("")]
public class SynchronisedDestructableBaseInternal : SynchronisedObjectBaseInternal
{

    public bool IgnoreDestroyRequests;

    public virtual void Awake()
    {
        this.SubscribeToNetworkMessages();
    }

    public virtual void OnDestroy()
    {
        // Only the owner broadcasts, so copies destroyed by the message do not send it again.
        if (Channel.Mine)
        {
            this.SendMessageToAllClients("SynchroDestruct", new VariableHashtable()
            {
                {1, (byte[])Channel}
            });
        }
    }

    public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
    {
        // Returning here also skips base.OnRecieveMessage, so every message is ignored, not only
        // destroy requests.
        if (this.IgnoreDestroyRequests)
            return;

        if (messagename == "SynchroDestruct")
        {
            if (!Channel.Mine)
            {
                // Key 1 matches the entry written in OnDestroy.
                var channel = (MessageChannel)(byte[])message[1];

                if (channel == Channel)
                {
                    // Foreign
                    this.OnExternalDestroy();

                    Destroy(this.gameObject);
                }
            }
        }

        base.OnRecieveMessage(messagename, message);
    }

    protected virtual void OnExternalDestroy()
    {
        // Override.
    }
}
