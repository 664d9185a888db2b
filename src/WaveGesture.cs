// A manoeuvre of a wave: SPIN turns the heading by the gesture's value in degrees.
public enum WaveGesture {
	SPIN
}
