// Stands in for Unity's native message dispatch: Awake/OnEnable/Start/Update/... found by reflection, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal sealed class Messages
		{
			public MethodInfo Awake;
			public MethodInfo OnEnable;
			public MethodInfo Start;
			public MethodInfo Update;
			public MethodInfo LateUpdate;
			public MethodInfo FixedUpdate;
			public MethodInfo OnDisable;
			public MethodInfo OnDestroy;
			public MethodInfo OnApplicationPause;
			public MethodInfo OnApplicationFocus;
			public MethodInfo OnApplicationQuit;
		}

		static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

		internal static Messages Of(MonoBehaviour mb)
		{
			Type type = mb.GetType();
			Messages m;
			if (!s_Cache.TryGetValue(type, out m))
			{
				Type[] none = Type.EmptyTypes;
				Type[] flag = new Type[] { typeof(bool) };
				m = new Messages();
				m.Awake = Find(type, "Awake", none);
				m.OnEnable = Find(type, "OnEnable", none);
				m.Start = Find(type, "Start", none);
				m.Update = Find(type, "Update", none);
				m.LateUpdate = Find(type, "LateUpdate", none);
				m.FixedUpdate = Find(type, "FixedUpdate", none);
				m.OnDisable = Find(type, "OnDisable", none);
				m.OnDestroy = Find(type, "OnDestroy", none);
				m.OnApplicationPause = Find(type, "OnApplicationPause", flag);
				m.OnApplicationFocus = Find(type, "OnApplicationFocus", flag);
				m.OnApplicationQuit = Find(type, "OnApplicationQuit", none);
				s_Cache[type] = m;
			}
			return m;
		}

		static MethodInfo Find(Type type, string name, Type[] args)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
				if (mi != null)
				{
					return mi;
				}
			}
			return null;
		}

		/// Calls the message; an exception is logged. A Start that returns IEnumerator becomes a coroutine.
		internal static void Send(MonoBehaviour mb, MethodInfo method, object arg = null)
		{
			if (method == null)
			{
				return;
			}
			try
			{
				object result = method.Invoke(mb, arg == null ? null : new object[] { arg });
				// Any message here that returns an IEnumerator is started as a coroutine,
				// including Awake, OnEnable and Update, whereas Unity accepts Start as a coroutine
				// but not those.
				IEnumerator routine = result as IEnumerator;
				if (routine != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// Awake (once) and OnEnable (when enabled) for a behaviour on an active GameObject.
		internal static void Awaken(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, Of(mb).Awake);
			}
			if (mb.m_Enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_EnableSent = true;
				Send(mb, Of(mb).OnEnable);
			}
		}

		/// The GameObject has just become active in the hierarchy.
		internal static void Activate(GameObject go)
		{
			if (go.InAsset)
			{
				return;
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && go.activeInHierarchy)
				{
					Awaken(mb);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf && go.activeInHierarchy)
				{
					Activate(child.gameObject);
				}
			}
		}

		/// The GameObject has just stopped being active in the hierarchy.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					CoroutineScheduler.StopAll(mb);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb.m_EnableSent)
			{
				mb.m_EnableSent = false;
				Send(mb, Of(mb).OnDisable);
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.m_Enabled)
			{
				Awaken(mb);
			}
			else
			{
				Disable(mb);
			}
		}

		/// Destroys now: OnDisable and OnDestroy through the whole hierarchy, then marks everything destroyed.
		internal static void Destroy(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go == null && comp == null)
			{
				obj.m_Destroyed = true;
				return;
			}
			if (comp is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
				return;
			}
			List<Component> parts = new List<Component>();
			List<GameObject> objects = new List<GameObject>();
			if (go != null)
			{
				Collect(go, objects, parts);
			}
			else
			{
				parts.Add(comp);
			}
			bool quiet = (go ?? comp.m_GameObject).InAsset;
			foreach (Component c in parts)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !quiet)
				{
					Disable(mb);
				}
			}
			foreach (Component c in parts)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Awoken && !quiet)
				{
					Send(mb, Of(mb).OnDestroy);
				}
			}
			foreach (Component c in parts)
			{
				c.m_Destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					CoroutineScheduler.StopAll(mb);
				}
			}
			if (go == null)
			{
				comp.m_GameObject.m_Components.Remove(comp);
				return;
			}
			foreach (GameObject g in objects)
			{
				g.m_Destroyed = true;
			}
			Transform parent = go.transform.m_Parent;
			if (parent != null)
			{
				parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
			}
		}

		static void Collect(GameObject go, List<GameObject> objects, List<Component> parts)
		{
			objects.Add(go);
			parts.AddRange(go.m_Components);
			foreach (Transform child in go.transform.m_Children)
			{
				Collect(child.gameObject, objects, parts);
			}
		}
	}
}
