/*
 * Counts the structures destroyed in a row: each addCombo that comes within comboTime seconds of the
 * one before raises the combo, a later one starts a new combo at 1. Made on first use.
 */
using UnityEngine;

public class ComboManager {

	private static ComboManager instance;
	private float comboTime = 2f;
	private float lastCombo = float.MinValue;
	private int combo;

	public static ComboManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ComboManager();
			}
			return instance;
		}
	}

	public void addCombo()
	{
		if (Time.time - lastCombo > comboTime)
		{
			combo = 0;
		}
		combo++;
		lastCombo = Time.time;
	}
}
