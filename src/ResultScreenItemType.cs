/// <summary>
/// Which of three tallies a result screen item stands for: credits, kills or structures.
/// </summary>
public enum ResultScreenItemType {
	Credits_Collected,
	Enemies_Killed,
	Structures_Destroyed
}
