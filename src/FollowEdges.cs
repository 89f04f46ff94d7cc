using System;
using UnityEngine;

public class FollowEdges : MonoBehaviour {

	public float speed = 2.0f;
	public bool rotateClockwise = true;
	public int CurrentDirection = NORTH;

	public static int NORTH = 0;
	public static int EAST = 1;
	public static int SOUTH = 2;
	public static int WEST = 3;

	/// <summary>
	/// Indexed by NORTH, EAST, SOUTH, WEST, each a half-unit step on the floor plane.
	/// </summary>
	public static Vector3 [] DIRECTIONS = new Vector3[]{new Vector3(0,0,.5f), new Vector3(.5f, 0, 0), new Vector3(0,0,-.5f), new Vector3(-.5f, 0,0)};

	void Start() {
		// Range with integer bounds excludes the maximum, so the start is 0 to 2 and never WEST.
		CurrentDirection = UnityEngine.Random.Range (NORTH, WEST);
	}

	void FixedUpdate () {
		//disable update if the input is paused
		if (Registry.INPUT_PAUSED)
		{
			return;
		}

		// Casts along the heading; any hit within 1 unit turns the object instead of moving it.
		if (Physics.Raycast(transform.position + DIRECTIONS[CurrentDirection], DIRECTIONS[CurrentDirection], 1)) {
			if (rotateClockwise)
				CurrentDirection = (CurrentDirection + 1) % 4;
			else {
				CurrentDirection--;
				// Wraps counterclockwise turning from NORTH back to WEST.
				if (CurrentDirection < 0) CurrentDirection = WEST;
			}
		}
		else
			transform.position = Vector3.MoveTowards(transform.position, transform.position + DIRECTIONS[CurrentDirection], speed * Time.deltaTime);
	}
}
