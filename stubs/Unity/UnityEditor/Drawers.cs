// Part of the Unity engine stand-in (editor side): the inspector's use of [CustomPropertyDrawer]s.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
	// For a field's PropertyAttributes: decorator drawers are drawn above the field, then a property drawer draws it in place of the default.
	static class Drawers
	{
		static readonly Dictionary<(Type, Type), Type> found = new Dictionary<(Type, Type), Type>();

		static Type For(Type attribute, Type kind)
		{
			if (!found.TryGetValue((attribute, kind), out var t))
				found[(attribute, kind)] = t = StandIn.Menu.AllTypes().FirstOrDefault(x => kind.IsAssignableFrom(x) && !x.IsAbstract
					&& x.GetCustomAttributes<CustomPropertyDrawer>().Any(a => a.type == attribute || (a.useForChildren && a.type.IsAssignableFrom(attribute))));
			return t;
		}

		static Rect Line(float height) { return GUILayoutUtility.GetRect(0, 4000, height, height); }

		// True when a property drawer drew the property.
		internal static bool Draw(SerializedProperty property, GUIContent label)
		{
			var field = property.field;
			if (field == null) return false;
			var attributes = field.GetCustomAttributes<PropertyAttribute>(true).OrderBy(a => a.order).ToList();
			foreach (var a in attributes)
			{
				var t = For(a.GetType(), typeof(DecoratorDrawer));
				if (t == null) continue;
				var d = (DecoratorDrawer)Activator.CreateInstance(t, true);
				d.attribute = a;
				d.OnGUI(Line(d.GetHeight()));
			}
			foreach (var a in attributes)
			{
				var t = For(a.GetType(), typeof(PropertyDrawer));
				if (t == null) continue;
				var p = (PropertyDrawer)Activator.CreateInstance(t, true);
				p.attribute = a;
				p.fieldInfo = field;
				label = label ?? new GUIContent(property.displayName);
				p.OnGUI(Line(p.GetPropertyHeight(property, label)), property, label);
				return true;
			}
			return false;
		}
	}
}
