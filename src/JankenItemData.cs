/*
 * Serializable record of an id, a type and an add_num value.
 */
using System;

[Serializable]
public class JankenItemData
{

	public int id;
	public int type;
	public int add_num;

}
