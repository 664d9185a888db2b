// Delays (seconds) of the shop's upgrade sounds per main level (0..2), so that each sound meets the
// model change that ShopScript starts 0.8 s after an upgrade; and of the result screen's score sounds.
public static class SoundsDelays
{
	public static float[] MAXIMUS_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] PROTECTOR_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] AVENGER_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] HORNET_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] SHIELD_ENGINE_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] SHIELD_TOP_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] SHIELD_FRONT_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] ARMOR_COCKPIT_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] ARMOR_WINGS_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] ARMOR_ENGINES_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };
	public static float[] ENGINES_SOUND_DELAY = { 0.8f, 0.8f, 0.8f };

	public static float RESULT_SCREEN_SCORE_DELAY = 0.1f;
}
