// What an EnemyGun fires: a 2D shot, a homing missile or a mine.
public enum ShotType {
	ENEMY_02,
	ENEMY_HOMING_MISSILE,
	ENEMY_MINE
}
