// Stands in for the Unity player itself: the frame loop, the registered scenes and scene loading.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>The frame loop and the scenes: what the Unity player does for the scripts.</summary>
	public static partial class Host
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<int, AsyncOperation>> s_Loads = new List<KeyValuePair<int, AsyncOperation>>();
		static readonly Dictionary<int, Type[]> s_Scenes = new Dictionary<int, Type[]>();
		static readonly Stopwatch s_FrameClock = new Stopwatch();

		/// <summary>Raised with the build index after a scene's roots are created.</summary>
		public static event Action<int> sceneLoaded;

		/// <summary>Build index of the scene loaded last (-1 before any).</summary>
		public static int currentScene { get; private set; } = -1;

		/// <summary>When true, frames are not paced to Application.targetFrameRate.</summary>
		public static bool unpaced { get; set; }

		static partial void BeginFrameHook();
		static partial void EndFrameHook();
		static partial void ResetHook();

		/// <summary>Registers the root components of a scene: each becomes a root GameObject when the scene loads.</summary>
		public static void RegisterScene(int buildIndex, params Type[] rootComponents)
		{
			s_Scenes[buildIndex] = rootComponents;
		}

		/// <summary>Holds what a scene or prefab file held in the serialized field (declared by type) that a placeholder fills: whether it is a prefab (an asset, not in a scene, until instantiated) and the components its object carries.</summary>
		public static void HoldPlaceholder(Type type, string field, bool prefab, params Type[] carries)
		{
			Placeholder.Held[(type, field)] = (prefab, carries);
		}

		/// <summary>Loads the scene now.</summary>
		public static void LoadScene(int buildIndex)
		{
			ActivateScene(buildIndex);
		}

		internal static AsyncOperation LoadSceneAsync(int buildIndex)
		{
			if (!s_Scenes.ContainsKey(buildIndex))
			{
				Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded: it is not registered.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_Loads.Add(new KeyValuePair<int, AsyncOperation>(buildIndex, op));
			return op;
		}

		static void ActivateScene(int buildIndex)
		{
			Type[] roots;
			if (!s_Scenes.TryGetValue(buildIndex, out roots))
			{
				Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded: it is not registered.");
				return;
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy && !go.isAsset)
				{
					Lifecycle.Destroy(go);
				}
			}
			currentScene = buildIndex;
			List<GameObject> created = new List<GameObject>();
			foreach (Type type in roots)
			{
				GameObject go = new GameObject(type.Name);
				go.m_ActiveSelf = false;
				Placeholder.Fill(go.AddComponent(type));
				created.Add(go);
			}
			foreach (GameObject go in created)
			{
				go.m_ActiveSelf = true;
			}
			foreach (GameObject go in created)
			{
				if (!go.m_Destroyed && go.activeInHierarchy)
				{
					Lifecycle.Activate(go);
				}
			}
			if (sceneLoaded != null)
			{
				sceneLoaded(buildIndex);
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj != null)
			{
				s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
		}

		internal static void DestroyNow(Object obj)
		{
			Lifecycle.Destroy(obj);
		}

		/// <summary>One frame: scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
		public static void Step()
		{
			s_FrameClock.Restart();
			Time.BeginFrame();
			BeginFrameHook();
			StepLoads();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started && mb.m_Awoken && Live(mb))
				{
					mb.m_Started = true;
					Lifecycle.Send(mb, Lifecycle.Of(mb).Start);
				}
			}
			SendAll(m => m.FixedUpdate);
			CoroutineScheduler.Resume(CoroutineScheduler.Wait.FixedUpdate);
			SendAll(m => m.Update);
			CoroutineScheduler.Resume(CoroutineScheduler.Wait.NextFrame);
			SendAll(m => m.LateUpdate);
			CoroutineScheduler.Resume(CoroutineScheduler.Wait.EndOfFrame);
			List<KeyValuePair<Object, float>> due = s_Destroys.FindAll(d => d.Value <= Time.time);
			s_Destroys.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> d in due)
			{
				Lifecycle.Destroy(d.Key);
			}
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			s_Objects.RemoveAll(go => go.m_Destroyed);
			EndFrameHook();
			int rate = Application.targetFrameRate;
			if (!unpaced && rate > 0)
			{
				TimeSpan rest = TimeSpan.FromSeconds(1.0 / rate) - s_FrameClock.Elapsed;
				if (rest > TimeSpan.Zero)
				{
					Thread.Sleep(rest);
				}
			}
		}

		static void StepLoads()
		{
			if (s_Loads.Count == 0)
			{
				return;
			}
			KeyValuePair<int, AsyncOperation> load = s_Loads[0];
			if (!load.Value.allowSceneActivation)
			{
				load.Value.m_Progress = 0.9f;
				return;
			}
			s_Loads.RemoveAt(0);
			ActivateScene(load.Key);
			load.Value.Complete();
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy && !mb.m_GameObject.InAsset;
		}

		static void SendAll(Func<Lifecycle.Messages, MethodInfo> pick)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				MethodInfo method = pick(Lifecycle.Of(mb));
				if (method != null && mb.m_Started && Live(mb))
				{
					Lifecycle.Send(mb, method);
				}
			}
		}

		/// <summary>Steps frames until done() is true or timeoutSeconds of real time have passed; returns done().</summary>
		public static bool RunUntil(Func<bool> done, float timeoutSeconds)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < timeoutSeconds)
			{
				Step();
			}
			return done();
		}

		/// <summary>Steps frames until Application.Quit, then sends OnApplicationQuit.</summary>
		public static void Run()
		{
			while (!Application.s_Quit)
			{
				Step();
			}
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_Awoken)
				{
					Lifecycle.Send(mb, Lifecycle.Of(mb).OnApplicationQuit);
				}
			}
		}

		/// <summary>Destroys every object but assets (DontDestroyOnLoad ones too) and clears the scenes and the engine's state: for tests.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				// Assets stay: the game's own singletons (ResourceManager) keep them across the reset.
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.isAsset)
				{
					Lifecycle.Destroy(go);
				}
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Destroys.Clear();
			s_Loads.Clear();
			s_Scenes.Clear();
			CoroutineScheduler.Clear();
			sceneLoaded = null;
			currentScene = -1;
			Application.s_Quit = false;
			Application.targetFrameRate = -1;
			Time.Reset();
			ResetHook();
		}
	}
}
