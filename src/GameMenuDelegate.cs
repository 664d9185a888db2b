/// <summary>
/// Told by GameMenu when its Settings window has opened and closed.
/// </summary>
public interface GameMenuDelegate {
	void menuOpened();
	void menuClosed();
}
