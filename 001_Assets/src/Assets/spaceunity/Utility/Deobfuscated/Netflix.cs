/*
 * Unity component with an empty Start and a coroutine that yields once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

internal class Netflix : MonoBehaviour
{
    public void Start()
    {
    }

    private IEnumerator PlayVideoRoutine()
    {
        yield return null;
    }
}
