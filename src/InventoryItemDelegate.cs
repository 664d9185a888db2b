// Told by an InventoryItem when it went up a main level (items sharing its icons follow it).
public interface InventoryItemDelegate
{
	void itemDidUpgrade(InventoryItem theItem);
}
