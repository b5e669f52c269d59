/*
 * Steers an enemy's or an animal's body along a path of open tiles to its target. Create adds the
 * component, then init gives the start position, the body, the push along the body's facing and
 * three numbers: the turning rate in degrees per physics step, the seconds between path refreshes,
 * and the reach in points, the distance from the target inside which the body leaves the path and
 * heads straight for it. Enemies set the target to the ship every frame; animals wander to random
 * open points within a radius of where they started, picking the next one once they are within
 * reach. moveOnPath runs each physics step: it refreshes the path when due, turns the body toward
 * the next waypoint and pushes it along its facing.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathfindingComponent : MonoBehaviour
{
	public bool performPathfinding;
	// Degrees counter-clockwise from +x, as the body's rotation about z; shots are aimed along it.
	public float targetFacingAngle;

	private SRPathFinding pathFinding;
	private List<Vector2> path;
	private Rigidbody body;
	private Vector3 pushForce;
	private float turningRate;
	private float pathfindingUpdateInterval;
	private float reach;
	private float nextPathfindingCheck;

	private Vector2 startPosition;
	private Vector2 targetPosition;
	private bool randomTarget;
	private float randomTargetRadius;

	public static PathfindingComponent Create(GameObject gameObject)
	{
		PathfindingComponent component = gameObject.AddComponent<PathfindingComponent>();
		return component;
	}

	public void init(Vector2 position, Rigidbody newBody, Vector3 newPushForce, float newTurningRate, float newPathfindingUpdateInterval, int newReach)
	{
		this.startPosition = position;
		this.targetPosition = position;
		this.body = newBody;
		this.pushForce = newPushForce;
		this.turningRate = newTurningRate;
		this.pathfindingUpdateInterval = newPathfindingUpdateInterval;
		this.reach = newReach;
	}

	// Without a grid there is nothing to find a path on, so pathfinding stays off.
	public void enablePathfinding(SRPathFinding grid)
	{
		this.pathFinding = grid;
		this.performPathfinding = grid != null;
	}

	public void disablePathfinding()
	{
		this.performPathfinding = false;
	}

	public void reenablePathfinding()
	{
		this.performPathfinding = this.pathFinding != null;
	}

	public SRPathFinding getPathfindingRef()
	{
		return this.pathFinding;
	}

	public void setTargetPosition(float x, float y)
	{
		this.targetPosition = new Vector2(x, y);
	}

	public void enableRandomTarget(float radius)
	{
		this.randomTarget = true;
		this.randomTargetRadius = radius;
	}

	// The target becomes the centre of a random open tile within radius of the start position. With
	// no grid, or no open tile there, it stays where it was.
	public void setRandomTargetPosition(float radius)
	{
		if (this.pathFinding == null)
		{
			return;
		}
		List<Vector2> points = this.pathFinding.getOpenPointsWithin(this.startPosition, radius);
		if (points.Count > 0)
		{
			this.targetPosition = points[Random.Range(0, points.Count)];
		}
	}

	// Finds the path from where the body is now and restarts the wait for the next refresh. A
	// missing path leaves the body heading straight for the target.
	public void forcePathfindingRefresh()
	{
		if (!this.performPathfinding)
		{
			return;
		}
		this.path = this.pathFinding.findPath(this.body.position * FPhysics.METERS_TO_POINTS, this.targetPosition);
		this.nextPathfindingCheck = this.pathfindingUpdateInterval;
	}

	public void delayNextPathfindingCheck(float seconds)
	{
		this.nextPathfindingCheck = seconds;
	}

	public void setPathfindingUpdateInterval(float seconds)
	{
		this.pathfindingUpdateInterval = seconds;
	}

	public void setTurningRate(float degrees)
	{
		this.turningRate = degrees;
	}

	public void moveOnPath(float dt, Vector2 position, bool hurried)
	{
		if (!this.performPathfinding)
		{
			return;
		}

		if (this.randomTarget && (this.targetPosition - position).magnitude < this.reach)
		{
			setRandomTargetPosition(this.randomTargetRadius);
			forcePathfindingRefresh();
		}

		this.nextPathfindingCheck -= dt;
		if (this.nextPathfindingCheck <= 0)
		{
			forcePathfindingRefresh();
		}

		// A waypoint is passed once the body is within half a tile of its centre.
		while (this.path != null && this.path.Count > 0 && (this.path[0] - position).magnitude < 8f)
		{
			this.path.RemoveAt(0);
		}

		Vector2 nextPoint = this.targetPosition;
		if (this.path != null && this.path.Count > 0 && (this.targetPosition - position).magnitude >= this.reach)
		{
			nextPoint = this.path[0];
		}
		turnToward(position, nextPoint);

		// A hurt animal hurries at twice the push.
		if (hurried)
		{
			this.body.AddRelativeForce(this.pushForce * 2f);
		}
		else
		{
			this.body.AddRelativeForce(this.pushForce);
		}
	}

	public void faceTarget(Vector2 point)
	{
		turnToward(this.body.position * FPhysics.METERS_TO_POINTS, point);
	}

	// Turns the short way round, at most turningRate degrees a call, keeping the angle in 0..360
	// as the body's eulerAngles gives it.
	private void turnToward(Vector2 position, Vector2 point)
	{
		float turn = Mathf.Atan2(point.y - position.y, point.x - position.x) * Mathf.Rad2Deg - this.targetFacingAngle;
		while (turn > 180f)
		{
			turn -= 360f;
		}
		while (turn < -180f)
		{
			turn += 360f;
		}
		if (turn > this.turningRate)
		{
			turn = this.turningRate;
		}
		else if (turn < -this.turningRate)
		{
			turn = -this.turningRate;
		}
		this.targetFacingAngle = (this.targetFacingAngle + turn + 360f) % 360f;
		this.body.transform.eulerAngles = new Vector3(0f, 0f, this.targetFacingAngle);
	}
}
