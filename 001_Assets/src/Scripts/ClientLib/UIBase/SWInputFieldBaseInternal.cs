/*
 * An input field that publishes focus to shared static state. LastActive tracks the field focused
 * most recently, and UIBaseInternal.InputFieldFocused is written only when this field gains or
 * loses focus.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class SWInputFieldBaseInternal : InputField
{
	bool _isFocusedBefore;

	public static SWInputFieldBaseInternal LastActive;

	protected override void LateUpdate()
	{
		if (isFocused) LastActive = this;
		if (!_isFocusedBefore && isFocused)
		{
			UIBaseInternal.InputFieldFocused = _isFocusedBefore = true;
		}
		else if (_isFocusedBefore && !isFocused)
		{
			UIBaseInternal.InputFieldFocused = _isFocusedBefore = false;
		}
		base.LateUpdate();
	}
}
