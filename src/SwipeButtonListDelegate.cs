/// <summary>
/// Told which tk2dUIItem a swipe button list has just snapped to.
/// </summary>
public interface SwipeButtonListDelegate {
	void listDidSnapToItem(tk2dUIItem item);
}
