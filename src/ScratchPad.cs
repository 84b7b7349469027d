/*
 * Awake logs how far the inspector-set vectors a and b differ, then whether
 * Extensions.AlmostEquals accepts them at the given precision.
 */
using UnityEngine;

public class ScratchPad : MonoBehaviour
{
	[SerializeField]
	private Vector3	a	= Vector3.one;

	[SerializeField]
	private Vector3	b   = new Vector3( 0.9f, 0.9f, 0.9f );

	[SerializeField]
	private float 	precision = 2.0f;

    private void Awake()
    {
    	// With the default values, a - b is (0.1, 0.1, 0.1), so the logged square magnitude is
    	// 0.03.
    	Debug.Log( "Square magnitude of difference between " + a + " " + b + " " + (a - b).sqrMagnitude );
        Debug.Log( "Is " + a + " almost equal to " + b + " " + Extensions.AlmostEquals( a, b, precision ) );
    }
	
	// Update is called once per frame
	void Update ()
	{
	}
}
