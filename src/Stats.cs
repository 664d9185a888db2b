// The stats an InventoryItem holds per step (index of InventoryItem's stats arrays).
public enum Stats
{
	WeaponPrimaryDmg,
	WeaponPrimaryWeight,
	ArmorDefense,
	ArmorWeight,
	ShieldDefense,
	ShieldWeight,
	EngineTorque,
	EngineWeight,
	MagnetStrength,
	CoinDoublerStrength
}
