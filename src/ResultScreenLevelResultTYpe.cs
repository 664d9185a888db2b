/// <summary>
/// Three grades of a level's outcome, from Failed through Ok to Success, valued 0 to 2.
/// </summary>
public enum ResultScreenLevelResultTYpe {
	Failed,
	Ok,
	Success
}
