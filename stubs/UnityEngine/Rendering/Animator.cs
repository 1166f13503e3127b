// Stands in for Unity's UnityEngine.Animator: records the state played, which counts as finished at once;
// an animation event that the host holds for a trigger's clip is called on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>An animation state machine: no clip runs; Play and triggers are recorded.</summary>
	public class Animator : Behaviour
	{
		private static readonly Dictionary<KeyValuePair<Type, int>, string> s_Events = new Dictionary<KeyValuePair<Type, int>, string>();
		private string m_State;
		private int m_StateHash;

		/// <summary>
		/// Holds an animation event, as the clip asset would: once the clip that the trigger starts has played,
		/// the function is called on the component of the type on the animator's object.
		/// </summary>
		public static void HoldEvent(Type component, string trigger, string function)
		{
			s_Events[new KeyValuePair<Type, int>(component, StringToHash(trigger))] = function;
		}

		/// <summary>Playback speed.</summary>
		public float speed { get; set; } = 1f;

		/// <summary>Whether the animator is set up.</summary>
		public bool isInitialized
		{
			get { return true; }
		}

		/// <summary>The name of the state last played (null: none), for tests.</summary>
		public string currentStateName
		{
			get { return m_State; }
		}

		/// <summary>The trigger last set (0: none or reset), for tests.</summary>
		public int lastTrigger { get; private set; }

		/// <summary>Plays a state.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_State = stateName;
			m_StateHash = StringToHash(stateName);
		}

		/// <summary>Plays a state by name hash.</summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_State = null;
			m_StateHash = stateNameHash;
		}

		/// <summary>The current state of a layer: finished (normalizedTime 1).</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo
			{
				m_Name = m_State,
				shortNameHash = m_StateHash,
				fullPathHash = m_State != null ? StringToHash("Base Layer." + m_State) : m_StateHash,
				normalizedTime = 1f
			};
		}

		/// <summary>Sets a trigger.</summary>
		public void SetTrigger(string name)
		{
			SetTrigger(StringToHash(name));
		}

		/// <summary>Sets a trigger.</summary>
		public void SetTrigger(int id)
		{
			lastTrigger = id;
			foreach (KeyValuePair<KeyValuePair<Type, int>, string> e in s_Events)
			{
				MonoBehaviour receiver = Array.Find(gameObject.GetComponents<MonoBehaviour>(), c => e.Key.Key.IsInstanceOfType(c));
				if (e.Key.Value == id && receiver != null)
				{
					CoroutineScheduler.Start(receiver, SendEvent(receiver, e.Value));
				}
			}
		}

		// The clip plays for a frame, then its event calls the function.
		private static IEnumerator SendEvent(MonoBehaviour receiver, string function)
		{
			yield return null;
			receiver.GetType().GetMethod(function, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(receiver, null);
		}

		/// <summary>Clears a trigger.</summary>
		public void ResetTrigger(string name)
		{
			ResetTrigger(StringToHash(name));
		}

		/// <summary>Clears a trigger.</summary>
		public void ResetTrigger(int id)
		{
			if (lastTrigger == id)
			{
				lastTrigger = 0;
			}
		}

		/// <summary>Rebinds the animated properties: nothing to bind.</summary>
		public void Rebind()
		{
		}

		/// <summary>Sets the playback time: every state is finished anyway.</summary>
		public void SetTime(double time)
		{
		}

		/// <summary>The hash of a state or parameter name (CRC-32 of its UTF-8 bytes, as Unity).</summary>
		public static int StringToHash(string name)
		{
			byte[] b = Encoding.UTF8.GetBytes(name);
			return (int)Texture2D.Crc32(b, 0, b.Length);
		}
	}
}
