/*
 * Holds shared enums; AirRacerAI compares aiLevels values by their names, so renaming a member
 * changes AI behaviour.
 */
using UnityEngine;

public class AllTypes{
	public enum aiLevels {checkClosest, routeClosest, routeOrder};
	public enum pilots {dog, duck, wolf, sheep, cat};
	public enum planes {wing1_prop1, wing2_prop1, wing3_prop1, wing2_prop2, wing3_prop2};
	public enum planeSkins {skin1, skin2, skin3, skin4};
}
