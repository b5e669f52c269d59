using System;
using UnityEngine;

/// <summary>
/// Gives a Futile node a body in the physics world: a GameObject under the world root that carries
/// this component, a rigidbody and a collider. Positions and sizes are given in points and kept in
/// metres. Until DisableNodeLink, every Update the node takes the body's position and rotation.
/// </summary>
public class PhysicsComponent3D : MonoBehaviour
{
	public event Action<Collision> SignalOnCollisionEnter;
	
	private FNode linkedNode;
	
	public static PhysicsComponent3D Create(string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = FPWorld.instance.transform;
		PhysicsComponent3D component = gameObject.AddComponent<PhysicsComponent3D>();
		return component;
	}
	
	public void InitalizePhysicsComponent3D(Vector2 position, float rotation, FNode node)
	{
		this.SetPosition(position);
		this.SetRotation(rotation);
		// The node is placed at once, so static terrain that drops the link right away still
		// shows where its body is.
		this.linkedNode = node;
		this.updateNode();
	}
	
	/// <summary>
	/// Drag first, then mass: ships, animals and enemies weigh 100 (the feeder boss is slowed by a
	/// mass of 400, turrets held by 100000), bullets 0.1 and terrain 1000. Moving callers set their
	/// own drag afterwards.
	/// </summary>
	public void AddRigidBody3D(float drag, float mass)
	{
		Rigidbody body = this.gameObject.AddComponent<Rigidbody>();
		body.drag = drag;
		body.mass = mass;
	}
	
	public void AddSphereCollider3D(float radius)
	{
		SphereCollider sphereCollider = this.gameObject.AddComponent<SphereCollider>();
		sphereCollider.radius = radius * FPhysics.POINTS_TO_METERS;
	}
	
	public void AddBoxCollider3D(Vector2 size)
	{
		BoxCollider boxCollider = this.gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(size.x * FPhysics.POINTS_TO_METERS, size.y * FPhysics.POINTS_TO_METERS, 1f);
	}
	
	public void StartPhysics()
	{
		this.rigidbody.isKinematic = false;
	}
	
	public void StopPhysics()
	{
		this.rigidbody.isKinematic = true;
		this.rigidbody.velocity = Vector3.zero;
	}
	
	public void SetPosition(Vector2 position)
	{
		this.transform.position = new Vector3(position.x * FPhysics.POINTS_TO_METERS, position.y * FPhysics.POINTS_TO_METERS, 0f);
	}
	
	/// <summary>
	/// Degrees clockwise, as Futile turns its nodes; the body turns the other way round z.
	/// </summary>
	public void SetRotation(float rotation)
	{
		this.transform.eulerAngles = new Vector3(0f, 0f, -rotation);
	}
	
	public void AddForce(Vector2 force, ForceMode forceMode)
	{
		this.rigidbody.AddForce(new Vector3(force.x, force.y, 0f), forceMode);
	}
	
	public void ClearForce()
	{
		this.rigidbody.velocity = Vector3.zero;
	}
	
	public void DisableNodeLink()
	{
		this.linkedNode = null;
	}
	
	private void Update()
	{
		if (this.linkedNode != null)
		{
			this.updateNode();
		}
	}
	
	private void updateNode()
	{
		this.linkedNode.x = this.transform.position.x * FPhysics.METERS_TO_POINTS;
		this.linkedNode.y = this.transform.position.y * FPhysics.METERS_TO_POINTS;
		this.linkedNode.rotation = -this.transform.eulerAngles.z;
	}
	
	private void OnCollisionEnter(Collision coll)
	{
		if (this.SignalOnCollisionEnter != null)
		{
			this.SignalOnCollisionEnter(coll);
		}
	}
}
