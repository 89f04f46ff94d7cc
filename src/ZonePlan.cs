/*
 * The ordered list of a level's zones.
 */
using System.Collections.Generic;

public class ZonePlan {

	public List<Zone> zones = new List<Zone>();
}
