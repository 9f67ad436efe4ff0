/*
 * Plain holder class exposing one public UnityEvent field, ClickEvent.
 */
using UnityEngine.Events;

namespace App
{
internal class ClickEventHolder
{
    public UnityEvent ClickEvent;
    public ClickEventHolder()
    {
    }
}
}
