// Stands in for Unity's Instantiate: deep copy of a GameObject tree, references inside the copy pointing at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = Object.AsGameObject(original);
			if (source == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			// A placeholder that the scripts instantiate stood for a prefab: it leaves the scene and becomes an asset.
			if (source.isPlaceholder && !source.InAsset)
			{
				source.transform.SetParent(null);
				source.isAsset = true;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> parts = new List<Component>();
			GameObject root = CloneTree(source, map, parts);
			root.m_ActiveSelf = false;
			root.name = source.name + "(Clone)";
			foreach (Component c in parts)
			{
				CopyFields((Component)map[c], c, map);
			}
			Transform t = root.transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (parent == null || worldStays)
			{
				t.position = source.transform.position;
				t.rotation = source.transform.rotation;
			}
			if (source.isPlaceholder || source.InAsset)
			{
				foreach (Component c in parts)
				{
					Placeholder.Fill((Component)map[c]);
				}
			}
			root.m_ActiveSelf = source.m_ActiveSelf;
			if (root.activeInHierarchy)
			{
				Lifecycle.Activate(root);
			}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> parts)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.isPlaceholder = source.isPlaceholder;
			copy.m_HasRect = source.m_HasRect;
			copy.transform.CopyFrom(source.transform);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component made = copy.Create(c.GetType());
				Behaviour b = made as Behaviour;
				if (b != null)
				{
					b.m_Enabled = ((Behaviour)c).m_Enabled;
				}
				map[c] = made;
				parts.Add(c);
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject sub = CloneTree(child.m_GameObject, map, parts);
				sub.transform.m_Parent = copy.transform;
				copy.transform.m_Children.Add(sub.transform);
			}
			return copy;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}

		/// Copies the instance fields below the engine's base classes that Unity serializes (Serialized).
		static void CopyFields(object target, object source, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value;
					if (Serialized(f) && TryCopy(f.GetValue(source), map, out value))
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		/// Public and [SerializeField] fields, not [NonSerialized] ones; the engine's own classes keep all their state (what Unity holds natively).
		static bool Serialized(FieldInfo f)
		{
			return !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.DeclaringType.Assembly == typeof(Cloner).Assembly);
		}

		/// The value for the copy: engine objects remapped into the clone, lists/arrays/[Serializable] objects
		/// copied deeply; false for what Unity would not carry (delegates, dictionaries, other classes).
		static bool TryCopy(object value, Dictionary<object, object> map, out object copy)
		{
			copy = value;
			// A null is copied as null here, whereas Unity's serializer does not keep null in a
			// field of a [Serializable] class type and gives the copy a new instance.
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return true;
			}
			object known;
			if (map.TryGetValue(value, out known))
			{
				copy = known;
				return true;
			}
			if (value is Object)
			{
				return true;
			}
			Type type = value.GetType();
			if (value is Array)
			{
				Array source = (Array)value;
				Array array = Array.CreateInstance(type.GetElementType(), source.Length);
				map[value] = array;
				for (int i = 0; i < source.Length; i++)
				{
					object item;
					TryCopy(source.GetValue(i), map, out item);
					array.SetValue(item, i);
				}
				copy = array;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[value] = list;
				foreach (object element in (IList)value)
				{
					object item;
					TryCopy(element, map, out item);
					list.Add(item);
				}
				copy = list;
				return true;
			}
			if (value is Delegate || (type.Attributes & TypeAttributes.Serializable) == 0 || type.Assembly == typeof(object).Assembly)
			{
				return false;
			}
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			copy = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
			// The copy is recorded before its fields are filled, so shared references and cycles
			// end up pointing at one copy; Unity serializes plain [Serializable] objects inline,
			// so two fields that share one object get separate copies there.
			map[value] = copy;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object item;
					if (Serialized(f) && TryCopy(f.GetValue(value), map, out item))
					{
						f.SetValue(copy, item);
					}
				}
			}
			return true;
		}
	}
}
