// The special offer packs, in the order of PlayerPrefs "offerType" 1..4.
public enum OFFER
{
	RECRUITER,
	OFFICIER,
	VETERAN,
	WING_COMMANDER
}
