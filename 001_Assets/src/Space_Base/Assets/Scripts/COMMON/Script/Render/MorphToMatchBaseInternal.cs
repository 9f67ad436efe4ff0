/*
 * Copies the local transform values of every named child of Original onto the same-named children
 * of this object each frame, so this hierarchy mirrors another one.
 */
using UnityEngine;

[AddComponentMenu("")]
public class MorphToMatchBaseInternal : MonoBehaviour {
	public Transform Original;

	private void Update() {
		if (Original == null) return;
		transform.localScale = Original.localScale;
		// Both arrays include the root transforms themselves and skip inactive children, and the
		// nested search costs originals × selves name comparisons every frame.
		Transform[] originalElements = Original.GetComponentsInChildren<Transform>();
		Transform[] selfElements = transform.GetComponentsInChildren<Transform>();
	
		foreach (Transform originalElement in originalElements) {
			foreach (Transform selfElement in selfElements) {
				if (selfElement.name == originalElement.name) {
					selfElement.localRotation = originalElement.localRotation;
					selfElement.localScale = originalElement.localScale;
					selfElement.localPosition = originalElement.localPosition;
					// Only the first same-named target is updated, so duplicate names beyond it
					// stay untouched.
					break;
				}
			}
		}
	}
}
