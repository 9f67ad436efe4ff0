// Part of the Unity engine stand-in (editor side).
using System;

namespace UnityEditor
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CustomEditor : Attribute
	{
		internal readonly Type inspectedType;
		internal readonly bool editorForChildClasses;
		public CustomEditor(Type inspectedType) { this.inspectedType = inspectedType; }
		public CustomEditor(Type inspectedType, bool editorForChildClasses) { this.inspectedType = inspectedType; this.editorForChildClasses = editorForChildClasses; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class CustomPropertyDrawer : Attribute
	{
		internal readonly Type type;
		internal readonly bool useForChildren;
		public CustomPropertyDrawer(Type type) { this.type = type; }
		public CustomPropertyDrawer(Type type, bool useForChildren) { this.type = type; this.useForChildren = useForChildren; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class MenuItem : Attribute
	{
		public string menuItem;
		public bool validate;
		public int priority;
		public MenuItem(string itemName) : this(itemName, false) { }
		public MenuItem(string itemName, bool isValidateFunction) : this(itemName, isValidateFunction, 1000) { }
		public MenuItem(string itemName, bool isValidateFunction, int priority) { menuItem = itemName; validate = isValidateFunction; this.priority = priority; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class InitializeOnLoadMethodAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CanEditMultipleObjects : Attribute { }
}
