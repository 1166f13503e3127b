// Stands in for GO Map's RotateClouds (spins the cloud layer): the scripts only switch it off;
// nothing is drawn, so it turns nothing.
using UnityEngine;

namespace GoMap
{
	/// <summary>
	/// The cloud rotation component.
	/// </summary>
	public class RotateClouds : MonoBehaviour
	{
	}
}
