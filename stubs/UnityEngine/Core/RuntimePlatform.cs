// Stands in for Unity's UnityEngine.RuntimePlatform.
namespace UnityEngine
{
	/// <summary>The platforms the scripts test for, and the one this stand-in runs as.</summary>
	public enum RuntimePlatform
	{
		/// <summary>macOS editor.</summary>
		OSXEditor = 0,
		/// <summary>macOS player.</summary>
		OSXPlayer = 1,
		/// <summary>iOS.</summary>
		IPhonePlayer = 8,
		/// <summary>Android.</summary>
		Android = 11,
		/// <summary>Linux player: the platform of this stand-in.</summary>
		LinuxPlayer = 13,
	}
}
