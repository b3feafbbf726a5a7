/*
 * String keys for the argument hashtables passed to iTween calls, covering movement axes,
 * duration, easing, looping, alpha and the completion callback.
 */
using UnityEngine;

public class iTweenParam
{
	public const string X					 = "x";
	public const string Y					 = "y";
	public const string Z					 = "z";
	public const string Time				 = "time";
	public const string IsLocal				 = "islocal";
	public const string EaseType			 = "easetype";
	public const string LoopType			 = "looptype";
	public const string Alpha				 = "alpha";
	public const string OnComplete			 = "oncomplete";
	public const string Name                 = "name";

}
