// An extra action a gesture hands to the enemy's EnemySpecial when it starts.
public enum GestureOption {
	OPEN_DOOR,
	SECONDARY_GUN
}
