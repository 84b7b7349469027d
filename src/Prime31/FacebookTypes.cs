/*
 * Declares enums for Facebook session default audience and login behavior options.
 */
using Prime31;



namespace Prime31
{
	// Facebook audiences
	public enum FacebookSessionDefaultAudience
	{
		None,
		OnlyMe,
		Friends,
		Everyone
	}
	
	
	// Login behavior
	public enum FacebookSessionLoginBehavior
	{
		SSO_ONLY,
		SSO_WITH_FALLBACK,
		SUPPRESS_SSO
	}
}
