// The formation a wave spawns in (WaveScript spaces its ships by type).
public enum WaveType {
	F_1,
	F_2,
	F_3,
	F_4,
	F_5,
	F_6
}
