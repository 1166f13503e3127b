/*
 * Generic master response whose data list holds one row per element of type T.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResMasterData<T> : ResBase
{
	public List<T> data;
}
