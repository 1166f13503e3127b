// Stands in for what Unity's scenes and prefabs held: fills each null serialized reference of a component with a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// Fills null serialized fields as a scene would have held them: a Component field gets a child
	/// GameObject (named after the field) carrying that component, a GameObject field a blank child;
	/// fields named "*prefab*" or held as prefabs get a prefab-like asset object instead, carrying what Held
	/// names; Sprite, Texture, Material,
	/// AudioClip... get blank instances; arrays and lists empty ones; strings ""; [Serializable] classes
	/// new instances. Placeholders are filled in turn, never repeating a type on its own path, MaxDepth deep.
	internal static partial class Placeholder
	{
		private const int MaxDepth = 4;
		private const int SceneArrayLength = 8;
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// What the start holds for a field (declaring type, name): whether it is a prefab, and the components its object carries.
		internal static readonly Dictionary<(Type, string), (bool prefab, Type[] carries)> Held = new Dictionary<(Type, string), (bool, Type[])>();

		static partial void FillImpl(Component c)
		{
			FillComponent(c, new HashSet<Type>(), 0);
		}

		/// A blank object of the type, as a missing asset loads: a GameObject or Component on a new asset object, else a blank instance (null when none can be made).
		internal static Object Blank(Type type, string name)
		{
			return Make(type, name, null, true, new HashSet<Type>(), 0, null);
		}

		private static void FillComponent(Component c, HashSet<Type> path, int depth)
		{
			if (!path.Add(c.GetType()))
			{
				return;
			}
			for (Type t = c.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				FillFields(c, t, c.gameObject, path, depth);
			}
			path.Remove(c.GetType());
		}

		private static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(ScriptableObject);
		}

		private static void FillFields(object target, Type declaring, GameObject owner, HashSet<Type> path, int depth)
		{
			foreach (FieldInfo f in declaring.GetFields(Fields))
			{
				if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				{
					continue;
				}
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
				{
					continue;
				}
				object value = f.GetValue(target);
				// A scene names the asset that a component's private "...Name" string loads (PictureLoader): an empty one gets its object's name.
				if (f.FieldType == typeof(string) && !f.IsPublic && owner != null && f.Name.EndsWith("Name", StringComparison.Ordinal) && string.IsNullOrEmpty((string)value))
				{
					f.SetValue(target, owner.name);
					continue;
				}
				bool hidden = f.IsDefined(typeof(HideInInspector), true);
				(bool prefab, Type[] carries) held;
				Held.TryGetValue((declaring, f.Name), out held);
				object filled = FillValue(f.FieldType, value, f.Name, owner, hidden, path, depth, held.prefab, held.carries ?? Type.EmptyTypes);
				if (!ReferenceEquals(filled, value) || (f.FieldType.IsValueType && IsPlainSerializable(f.FieldType)))
				{
					f.SetValue(target, filled);
				}
			}
		}

		// The value a field of the type should hold: the current one, completed, or a new placeholder.
		private static object FillValue(Type type, object value, string name, GameObject owner, bool hidden, HashSet<Type> path, int depth, bool prefab = false, Type[] carries = null)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (!IsNull(value) || hidden)
				{
					return value;
				}
				return Make(type, name, owner, prefab || name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0, path, depth + 1, carries) ?? value;
			}
			if (type == typeof(string))
			{
				return value ?? "";
			}
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				Array a = (Array)value ?? Array.CreateInstance(e, 0);
				// An array the scene would have filled (the scripts index it by type, rank or enum) gets SceneArrayLength entries.
				if (a.Length == 0 && !hidden && depth < 2 && (typeof(Object).IsAssignableFrom(e) || IsPlainSerializable(e)))
				{
					a = Array.CreateInstance(e, SceneArrayLength);
				}
				for (int i = 0; i < a.Length; i++)
				{
					a.SetValue(FillValue(e, a.GetValue(i), name, owner, hidden, path, depth), i);
				}
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = type.GetGenericArguments()[0];
				IList list = (IList)value ?? (IList)Activator.CreateInstance(type);
				// A list the scene would have filled gets SceneArrayLength entries, as an array does.
				if (list.Count == 0 && !hidden && depth < 2 && (typeof(Object).IsAssignableFrom(e) || IsPlainSerializable(e)))
				{
					for (int i = 0; i < SceneArrayLength; i++)
					{
						list.Add(e.IsValueType ? Activator.CreateInstance(e) : null);
					}
				}
				for (int i = 0; i < list.Count; i++)
				{
					list[i] = FillValue(e, list[i], name, owner, hidden, path, depth);
				}
				return list;
			}
			if (!IsPlainSerializable(type) || depth >= MaxDepth || path.Contains(type))
			{
				return value;
			}
			if (value == null)
			{
				if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				{
					return null;
				}
				value = Activator.CreateInstance(type, true);
			}
			path.Add(type);
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				FillFields(value, t, owner, path, depth + 1);
			}
			path.Remove(type);
			return value;
		}

		// A class or struct Unity serializes field by field: [Serializable], not a delegate, not a .NET type.
		private static bool IsPlainSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type.IsInterface || typeof(Delegate).IsAssignableFrom(type))
			{
				return false;
			}
			if (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal))
			{
				return false;
			}
			return type.IsSerializable;
		}

		private static bool IsNull(object value)
		{
			Object o = value as Object;
			return value == null || (o is not null && o == null);
		}

		// A placeholder of an engine object type; null when the type is on its own path, too deep, or cannot be made.
		private static Object Make(Type type, string name, GameObject owner, bool asset, HashSet<Type> path, int depth, Type[] carries)
		{
			if (depth > MaxDepth || path.Contains(type))
			{
				return null;
			}
			carries = carries ?? Type.EmptyTypes;
			if (type == typeof(GameObject))
			{
				GameObject blankObject = NewObject(name, owner, asset);
				Carry(blankObject, carries, null, path, depth);
				Activate(blankObject);
				return blankObject;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				// A held component of the field's type (a subclass in the scene) stands in for the field's own type.
				Type concrete = Array.Find(carries, type.IsAssignableFrom) ?? Concrete(type);
				if (concrete == null || IsEngineBase(concrete))
				{
					return null;
				}
				GameObject go = NewObject(name, owner, asset);
				Component c = go.AddComponent(concrete);
				Carry(go, carries, concrete, path, depth);
				if (!(c is Transform))
				{
					FillComponent(c, path, depth);
				}
				// A toggle sits in the ToggleGroup that its owner carries.
				if (c is UI.Toggle && owner != null)
				{
					((UI.Toggle)c).group = (UI.ToggleGroup)owner.m_Components.Find(o => o is UI.ToggleGroup);
				}
				Activate(go);
				return c;
			}
			Object blank;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (type.IsAbstract)
				{
					return null;
				}
				blank = ScriptableObject.CreateInstance(type);
				path.Add(type);
				for (Type t = type; !IsEngineBase(t); t = t.BaseType)
				{
					FillFields(blank, t, null, path, depth);
				}
				path.Remove(type);
			}
			else
			{
				Type concrete = Concrete(type);
				if (concrete == null || concrete.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				{
					return null;
				}
				blank = (Object)Activator.CreateInstance(concrete, true);
			}
			blank.name = name;
			return blank;
		}

		// The other components that the start holds on the placeholder's object, filled in turn.
		private static void Carry(GameObject go, Type[] carries, Type made, HashSet<Type> path, int depth)
		{
			foreach (Type t in carries)
			{
				if (t != made)
				{
					FillComponent(go.AddComponent(t), path, depth);
				}
			}
		}

		private static void Activate(GameObject go)
		{
			if (!go.isAsset)
			{
				go.SetActive(true);
			}
		}

		// A new placeholder GameObject: a child of owner created inactive (Activate once filled), or an asset outside the scene.
		private static GameObject NewObject(string name, GameObject owner, bool asset)
		{
			GameObject go = new GameObject(name);
			go.isPlaceholder = true;
			if (asset || owner == null)
			{
				go.isAsset = true;
				return go;
			}
			go.SetActive(false);
			go.transform.SetParent(owner.transform, false);
			go.layer = owner.layer;
			return go;
		}

		// The type itself when concrete, else its only concrete subclass in its assembly (null when none or several).
		private static Type Concrete(Type type)
		{
			if (!type.IsAbstract)
			{
				return type;
			}
			Type found = null;
			foreach (Type t in type.Assembly.GetTypes())
			{
				if (!t.IsAbstract && type.IsAssignableFrom(t) && !t.ContainsGenericParameters)
				{
					if (found != null)
					{
						return null;
					}
					found = t;
				}
			}
			return found;
		}
	}
}
