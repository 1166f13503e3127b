// Stands in for Unity's UnityEngine.EventSystems.UIBehaviour: the base of the UI components.
namespace UnityEngine.EventSystems
{
	/// <summary>Base of the UI components, with the overridable messages.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		/// <summary>Awake message.</summary>
		protected virtual void Awake()
		{
		}

		/// <summary>OnEnable message.</summary>
		protected virtual void OnEnable()
		{
		}

		/// <summary>Whether the component is active and enabled.</summary>
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
