/*
 * Names the easing shapes that tween calls such as DalrilinAnimate.Tween take.
 */
using UnityEngine;

public enum CurveType
{
	Linear 		= 0,
	Acceleration 	= 1,
	Deceleration 	= 2,
	Smooth 		= 3
}
