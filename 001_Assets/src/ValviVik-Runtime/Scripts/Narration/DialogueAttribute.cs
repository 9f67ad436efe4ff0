/*
 * Parameterless PropertyAttribute with no fields, so applying it only marks a field.
 */
using UnityEngine;



public class DialogueAttribute : PropertyAttribute
{
    public DialogueAttribute()
    {

    }
}
