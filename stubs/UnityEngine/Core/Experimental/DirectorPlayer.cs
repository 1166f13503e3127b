// Stands in for Unity's UnityEngine.Experimental.Director namespace, which a script imports without calling into it.
namespace UnityEngine.Experimental.Director
{
	/// <summary>Unity's playable director base; nothing of it is called by the scripts.</summary>
	public class DirectorPlayer : Behaviour
	{
	}
}
