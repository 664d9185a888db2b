// The kinds of pooled enemies a wave can spawn.
public enum EnemyType {
	ENEMY_1,
	ENEMY_2a,
	ENEMY_3,
	INTERCEPTOR,
	MINE_CRUISER
}
