/*
 * Keeps a ScrollRect's position matched across networked clients. A local scroll larger than a
 * small distance broadcasts "SyncScroll_Update" with UniqueName and the normalized X and Y. A
 * matching incoming message sets the position. _currentScrollPos holds the last sent or received
 * position and gates what gets sent.
 */
using App;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SynchronisedScrollRectBaseInternal : BaseScript
{
  public string UniqueName;
  private Vector2 _currentScrollPos;
  private ScrollRect _rect;

  public virtual void Awake() => this.SubscribeToNetworkMessages();

  public void Start()
  {
    ScrollRect component = this.GetComponent<ScrollRect>();
    this._rect = component;
    ((UnityEvent<Vector2>) component.onValueChanged).AddListener(new UnityAction<Vector2>(this.ScrollRectChange));
    this._currentScrollPos = component.normalizedPosition;
  }

  public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
  {
    // Each synced scroll rect needs its own UniqueName. X and Y are unboxed with a float cast, so
    // they must arrive as boxed floats.
    if (messagename == "SyncScroll_Update" && (string) message["Rect"] == this.UniqueName)
    {
      Vector2 vector2 = new Vector2((float) message["X"], (float) message["Y"]);
      this._rect.normalizedPosition = vector2;
      // Storing the received value means a change event reporting that same position is within the
      // threshold and is not sent back out.
      this._currentScrollPos = vector2;
    }
    // Every message, matched or not, still goes on to the base handler.
    base.OnRecieveMessage(messagename, message);
  }

  private void ScrollRectChange(Vector2 arg0)
  {
    // The threshold is 0.01 in normalized units, measured from the last sent position. Moving from
    // 0.500 to 0.505 sends nothing, but small moves add up until the total passes 0.01.
    if ((double) Vector2.Distance(this._rect.normalizedPosition, this._currentScrollPos) <= 0.0099999997764825821)
      return;
    this._currentScrollPos = this._rect.normalizedPosition;
    this.SendMessageToAllClients("SyncScroll_Update", (IDictionary<object, object>) new Dictionary<object, object>()
        {
          {
            "Rect",
            (object) this.UniqueName
          },
          {
            "X",
            (object) this._currentScrollPos.x
          },
          {
            "Y",
            (object) this._currentScrollPos.y
          }
        }, true, false, false);
  }
}
