// Stands in for GO Map's MoveAvatar (the player's avatar on the map): the scripts only move its
// transform themselves.
using UnityEngine;

/// <summary>
/// The player's avatar.
/// </summary>
public class MoveAvatar : MonoBehaviour
{
}
