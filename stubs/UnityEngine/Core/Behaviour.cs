// Stands in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	/// <summary>A component with an enabled flag.</summary>
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		/// <summary>Enabled behaviours are updated; toggling it sends OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
				{
					Lifecycle.EnabledChanged(mb);
				}
			}
		}

		/// <summary>Enabled and on an active GameObject.</summary>
		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}
}
