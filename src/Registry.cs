/*
 * Holds game-wide state in statics that the scripts set and the tests reset, and per-level title
 * and objective text on the _Registry object.
 */
using UnityEngine;

public class Registry : MonoBehaviour {

	public static bool INPUT_PAUSED = false;
	public static int SCORE = 0;
	public static bool LEVEL_COMPLETE = false;
	public static bool PLAYER_ALIVE = true;

	public string gameTitle;
	public string gameInstr;
	public bool hasFirstObj;
	public bool hasSecondObj;
	public string firstObj;
	public string secondObj;

	public static void SetInputPaused(bool paused) {
		INPUT_PAUSED = paused;
	}
}
