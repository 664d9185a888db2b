/*
 * The one manager of the lock-on targets; the enemy guns keep a reference to it. Made on first use.
 */
public class TargetManager {

	private static TargetManager instance;

	public static TargetManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TargetManager();
			}
			return instance;
		}
	}
}
