/// <summary>
/// Callbacks for when a dialog has been shown and when it has closed.
/// </summary>
public interface DialogManagerDelegate {
	void dialogShown();
	void dialogClosed();
}
