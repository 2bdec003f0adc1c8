/// <summary>
/// Groups the EVENT enumeration of named identifiers; NONE is listed first, so a default EVENT
/// value is NONE.
/// </summary>
public static class Achieve
{
    public enum EVENT
    {
        NONE,

        WOODEN_HELM,
        STEEL_HELM,
        TITANIUM_HELM,

        METEORISM,
        GRAND_METEORISM,

		DELTOPLAN,
		PLANE,
		ROCKET,
		SUPERSONIC,

		SUPERLIGHT,
		LAST_SURVIVOR,

		TWO_LUCKY,
		THREE_LUCKY,

		GOOD_APPETITE,

		KULBITS1,
		KULBITS2,
		KULBITS3,
		KULBITS4,

		ONE_PLACE_LANDING,

		PET,
		SUED,

		FATAL_BAD_LUCK
    }
}
