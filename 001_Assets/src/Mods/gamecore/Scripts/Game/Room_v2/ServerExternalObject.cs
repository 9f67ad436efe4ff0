using UnityEngine;

// A part of a furniture item (e.g. a UI on it) whose state is saved with the furniture:
// Export writes its state into the furniture's SavedData before saving, Apply reads it back after a network update.
public abstract class ServerExternalObject : MonoBehaviour
{
    public bool useExtenalObjectYN = true;

    public abstract void onExtenalObjecParsExport();

    public abstract void onExtenalObjecParsApply();
}
