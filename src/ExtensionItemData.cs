using System;

/// <summary>
/// mst_extension_item: how much an extension item extends.
/// </summary>
[Serializable]
public class ExtensionItemData
{
	/// <summary>ID (item_type_id of the item)</summary>
	public int id;
	/// <summary>拡張数</summary>
	public int extension_num;
}
