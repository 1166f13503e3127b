/// <summary>
/// Three-value enum with implicit values 0 to 2: Item, Jiisiki and MBox.
/// </summary>
public enum ItemListType{
	Item,
	Jiisiki,
	MBox
}
