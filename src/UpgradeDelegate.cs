// Told by an InventoryItem when it went up a main level or a step of one (the shop).
public interface UpgradeDelegate
{
	void itemUpgraded(InventoryItem item, bool playSound);
	void itemProgressUpgraded(InventoryItem item);
}
