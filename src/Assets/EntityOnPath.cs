/*
 * Moves the object back and forth along path by speed units per physics step, turning at either
 * end. It also keeps direction set to the main axis of the motion still to go, with ties counted
 * as horizontal.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityOnPath : MonoBehaviour {

	public enum DIRECTIONS {UP, DOWN, LEFT, RIGHT};

	public float speed;
	public DIRECTIONS direction;

	// path points, relative to where the entity starts
	public List<Vector3> path = new List<Vector3>();

	Vector3 origin;
	int target = 0;
	int step = 1;

	public virtual void FixedUpdate () {
		if (path.Count < 2) {
			return;
		}
		if (target == 0 && step == 1) {
			// Runs once: origin makes path[0] the starting position, so each target is the start
			// plus an offset.
			origin = transform.localPosition - path[0];
			target = 1;
		}

		Vector3 diff = origin + path[target] - transform.localPosition;
		if (diff.magnitude <= speed) {
			transform.localPosition = origin + path[target];
			if (target + step < 0 || target + step >= path.Count) {
				step = -step;
			}
			target += step;
			diff = origin + path[target] - transform.localPosition;
		}
		else {
			transform.localPosition += diff.normalized * speed;
		}

		if (Mathf.Abs(diff.x) >= Mathf.Abs(diff.y)) {
			direction = diff.x < 0 ? DIRECTIONS.LEFT : DIRECTIONS.RIGHT;
		}
		else {
			direction = diff.y > 0 ? DIRECTIONS.UP : DIRECTIONS.DOWN;
		}
	}
}
