/*
 * Declares a two-member queue mode enum: Flush is zero, Add is one.
 */
using UnityEngine;


namespace Prime31
{
	public enum TTSQueueMode { Flush, Add }
}
