/*
 * Declares Flurry ad placement and gender enums, each numbered from zero.
 */
using UnityEngine;


namespace Prime31
{
	public enum FlurryAdPlacement
	{
		BannerBottom,
		BannerTop,
		FullScreen
	}


	public enum FlurryGender
	{
		Male,
		Female,
		Unknown
	}
}
