/// <summary>
/// Callbacks for the result screen's continue, retry and menu buttons; none takes arguments.
/// </summary>
public interface ResultScreenDelegate {
	void resultScreenContinueClicked();
	void resultScreenRetryClicked();
	void resultScreenMenuClicked();
}
