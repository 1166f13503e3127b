/*
 * Serializable item definition with a name, an explanation, an icon and type and ordering fields.
 */
using System;

[Serializable]
public class ItemData  {

	public int id;
	public string name;
	public string explanation;
	public int icon_id;
	//入手順番
	public int order;
	public int item_type;
	//横取り系アイテムのID
	public int item_type_id;


	
}
