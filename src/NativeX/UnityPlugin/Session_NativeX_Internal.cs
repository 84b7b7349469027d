/*
 * Declares session command and state enums; states run PreInit, InProgress, Complete.
 */
namespace NativeX.UnityPlugin
{
	internal enum SessionCommand
	{
		Initialize,
		InitComplete
	}
	
	internal enum SessionState
	{
		PreInit,
		InProgress,
		Complete
	}
}
