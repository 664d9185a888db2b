// The ship's overall stats shown in the shop (index of X.maxStatsSum).
public enum OverallStatType
{
	Dmg,
	Armor,
	Speed,
	Torque,
	Weight
}
