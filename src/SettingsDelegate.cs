/// <summary>
/// Told, without arguments, when the settings open, close or have their values changed.
/// </summary>
public interface SettingsDelegate {
	void opened();
	void closed();
	void valuesChanged();
}
