// Which explosion pool of CommonScript an explosion comes from.
public enum ExplosionType {
	SMALL,
	SHOT,
	ENEMY_01,
	ENEMY_02,
	ENEMY_03,
	DEBRIS,
	FRAGMENT
}
