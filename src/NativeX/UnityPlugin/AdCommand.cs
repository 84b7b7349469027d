/*
 * Enumerates ad command values, grouped by pub and sdk name prefixes.
 */
namespace NativeX.UnityPlugin
{
	internal enum AdCommand
	{
		pubFetch,
		pubShow,
		sdkNoAdAvailable,
		sdkAdFetchFailed,
		sdkFetchComplete,
		sdkShowFailed,
		sdkShowing,
		sdkUserRedirected,
		sdkDismissed,
		sdkExpired
	}
}
