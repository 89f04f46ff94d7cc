/*
 * Path-length helpers used to fill LevelGrid's tile distance table. distanceBetween runs a
 * best-first search over the compiled cell grid, ordered by steps taken plus a Manhattan estimate,
 * and links Nodes through parent so the step count can be read back from the goal;
 * getAvailableTile supplies start and goal as each tile's first open cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelUtils {

	public class Node {
		public int x;
		public int y;
		public Node parent;
		/// <summary>
		/// gscore is steps from the start; fscore adds estimateDistance to the goal and orders the
		/// open list.
		/// </summary>
		public float gscore;
		public float fscore;

		public Node(int x, int y) {
			this.x = x;
			this.y = y;
		}

		public Node(int x, int y, Node parent) {
			this.x = x;
			this.y = y;
			this.parent = parent;
		}
	}

	/// <summary>
	/// Pathfinding over the open compiled cells using 8 neighbours and step cost 1. Returns the number
	/// of steps, or -1 if no path is found or after 150 expansions.
	/// </summary>
	public static int distanceBetween(LevelGrid _grid, Vector2 _start, Vector2 _finish) {
		int[,] grid = _grid.getCompiledGrid ();
		Node final = new Node ((int) _finish.x, (int) _finish.y);

		List<Node> open = new List<Node>();
		List<Node> closed = new List<Node> ();

		open.Add (new Node ((int)_start.x, (int)_start.y));

		int loopCount = 0;

		while (open.Count > 0) {

			loopCount ++;

			// The counter rises before this check, so the 150th pass returns at once and at most
			// 149 nodes are expanded.
			if (loopCount == 150)
				return -1;
			Node next = open [0];
			open.RemoveAt (0);

			if (next.x == final.x && next.y == final.y) {
				int count = 0;
				// Walking parents back to the start counts steps; a start equal to the goal
				// returns 0.
				while (next.parent != null) {
					count++;
					next = next.parent;
				}
				return count;
			}

			closed.Add (next);

			for (int i = -1; i < 2; i++) {
				for (int j = -1; j < 2; j++) {
					
					if(i == 0 && j == 0) continue;

					int x = next.x + i;
					int y = next.y + j;
					
					if (x < 0 || y < 0 || x >= grid.GetLength (0) || y >= grid.GetLength (1))
						continue;
					
					// Blocked cells, which the walls close off, are not entered.
					if (grid[x,y] == 0)
						continue;
					Node candidate = new Node (x, y, next);

					float gscore = next.gscore + 1;

					bool hasLower = true;

					bool alreadyClosed = false;
					Node oldClosed = null;

					foreach (Node node in closed) {
						if(node.x == candidate.x && node.y == candidate.y) {
							alreadyClosed = true;
							oldClosed = node;
							// A closed cell is reconsidered only if the new route is strictly
							// shorter.
							if(node.gscore <= gscore)
								hasLower = false;

							break;
						}
					}


					bool alreadyOpen = false;

					foreach (Node node in open) {
						if(node.x == candidate.x && node.y == candidate.y) {
								alreadyOpen = true;
								break;
						}
					}

					// New cells are scored and queued; a cell already in the open list keeps its
					// first score, and a closed cell reached more cheaply is re-parented, rescored
					// and queued again while staying in the closed list.
					if((!alreadyOpen && !alreadyClosed) || (hasLower && alreadyClosed == true)){
						if(oldClosed != null) {
							candidate = oldClosed;
							candidate.parent = next;
						}
						candidate.gscore = gscore;
						candidate.fscore = candidate.gscore + estimateDistance(candidate, final);

						if(!alreadyOpen) {
							open.Add(candidate);
						}
					}
				}
			}

			// Lowest fscore first, so open[0] is expanded next; ties have no fixed order since
			// List.Sort is unstable.
			open.Sort (delegate(Node n1, Node n2) {
				return n1.fscore.CompareTo(n2.fscore);
			});
		}

		return -1;
	}

	/// <summary>
	/// Manhattan estimate: (0,0) to (3,4) gives 7, while diagonal steps reach it in 4.
	/// </summary>
	public static float estimateDistance(Node next, Node finish) {
		int dx = Mathf.Abs (next.x - finish.x);
		int dy = Mathf.Abs (next.y - finish.y);

		return dx + dy;
	}

	/// <summary>
	/// Scans the tile's cells, first index outer, and returns the first with a value above 0 in
	/// compiled coordinates: tile (2,1) of 10 by 10 cells with first open cell (0,3) gives (20,13).
	/// A tile with no open cell gives (0,0).
	/// </summary>
	public static Vector2 getAvailableTile(Tile _tile, int off_x, int off_y) {
		for (int i = 0; i < _tile.grid.GetLength(0); i++) {
			for(int j = 0; j < _tile.grid.GetLength(1); j++) {
				if(_tile.grid[i,j] > 0) {
					return new Vector2(off_x * _tile.grid.GetLength(0) + i, off_y * _tile.grid.GetLength(1) + j);
				}
			}
		}

		return new Vector2 (0, 0);
	}
}
