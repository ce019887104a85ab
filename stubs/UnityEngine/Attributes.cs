// Stand-in for UnityEngine's script attributes (Unity is not on this machine): markers the editor read; nothing here acts on them.
using System;

namespace UnityEngine
{
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class ContextMenu : Attribute
	{
		public ContextMenu(string name) { }
	}

	public class HideInInspector : Attribute { }

	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}
}
