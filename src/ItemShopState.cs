// The shop state of one step of an InventoryItem; combined with |, tested with &, saved as an int.
// A fresh ItemShopState[] reads as DontExists.
[System.Flags]
public enum ItemShopState
{
	DontExists = 0,
	Available = 1,
	Purchased = 2,
	Locked = 4
}
