/*
 * Moves UI selection with the Tab key along Selectable navigation links. Tab follows down links
 * and Shift+Tab follows up links, wrapping to the far opposite end when no link exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[AddComponentMenu("")]
public class TabNavigatorBaseInternal : MonoBehaviour
{
	private EventSystem system;

	// Use this for initialization
	void Start()
	{
		system = EventSystem.current;
	}

	// Update is called once per frame
	void Update()
	{
		if (system.currentSelectedGameObject == null || !Input.GetKeyDown(KeyCode.Tab))
		{
			return;
		}

		var current = system.currentSelectedGameObject.GetComponent<Selectable>();
		if (current == null)
		{
			return;
		}

		var goingUp = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		var next = goingUp ? current.FindSelectableOnUp() : current.FindSelectableOnDown();

		// To wrap, walk the other way to the last reachable selectable; Tab on C in the chain A,
		// B, C walks up to A.
		if (next == null)
		{
			next = current;
			if (goingUp)
			{
				for (var nextdown = next.FindSelectableOnDown(); nextdown != null; nextdown = nextdown.FindSelectableOnDown())
				{
					next = nextdown;
				}
			}
			else
			{
				for (var nextup = next.FindSelectableOnUp(); nextup != null; nextup = nextup.FindSelectableOnUp())
				{
					next = nextup;
				}
			}
		}
		// Runs at most once; an InputField target gets a synthetic click so it starts editing.
		for (var field = next.GetComponent<InputField>(); field != null; field = null)
		{
			field.OnPointerClick(new PointerEventData(system));
		}
		system.SetSelectedGameObject(next.gameObject);
	}
}
