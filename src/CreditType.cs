// A pick-up: a coin, a big coin or a repair.
public enum CreditType {
	CREDIT,
	CREDIT_BIG,
	HP
}
