// What the last kill of a formation gives.
public enum BonusType {
	NONE,
	BONUS_CREDITS,
	BONUS_HP,
	BONUS_SHIELD,
	WIN
}
