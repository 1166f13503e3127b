/*
 * Marks a string field that holds a sorting layer name. It carries no data.
 */
using UnityEngine;

internal class SortingLayerAttribute : PropertyAttribute { }
