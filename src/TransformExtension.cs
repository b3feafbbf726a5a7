/*
 * Adds extension methods that put a transform back to zero position, identity rotation and, in
 * local space, unit scale. They reset all parts at once or each part by its own flag. The
 * world-space versions leave scale alone, because Unity's Transform offers no settable world
 * scale.
 */
using UnityEngine;

public static class TransformExtension
{
	public static void ResetLocal( this Transform transform )
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}
	
    /// <summary>
    /// Each flag resets one part on its own, and with all flags false nothing changes.
    /// </summary>
    public static void ResetLocal(this Transform transform, bool isResetPosition, bool isResetRotation, bool isResetScale)
    {
        if (isResetPosition)
        {
            transform.localPosition = Vector3.zero;
        }
        if (isResetRotation)
        {
            transform.localRotation = Quaternion.identity;
        }
        if (isResetScale)
        {
            transform.localScale = Vector3.one;
        }
    }

    public static void ResetWorld(this Transform transform)
	{
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		// NOTE: Can't set the world-space scale so don't include this.
	}
	
    public static void ResetWorld(this Transform transform, bool isResetPosition, bool isResetRotation)
    {
        if (isResetPosition)
        {
            transform.position = Vector3.zero;
        }
        if (isResetRotation)
        {
            transform.rotation = Quaternion.identity;
        }
        // NOTE: Can't set the world-space scale so don't include this.
    }
}
