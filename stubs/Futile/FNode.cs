// Replaces the Futile library's node tree (FNode, FContainer, FStage); it draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FNode
{
	public float x, y, rotation, scaleX = 1f, scaleY = 1f, alpha = 1f, sortZ;
	public bool isVisible = true;
	public FContainer container;
	internal Action _updateHandler, _fixedUpdateHandler;

	public float scale { get { return scaleX; } set { scaleX = scaleY = value; } }

	public void SetPosition(float newX, float newY) { x = newX; y = newY; }

	public void RemoveFromContainer()
	{
		if (container != null) container.RemoveChild(this);
	}

	public void ListenForUpdate(Action handler) { _updateHandler = handler; }
	public void RemoveListenForUpdate() { _updateHandler = null; }
	public void ListenForFixedUpdate(Action handler) { _fixedUpdateHandler = handler; }
	public void RemoveListenForFixedUpdate() { _fixedUpdateHandler = null; }

	// Futile rotation is clockwise in degrees, y up.
	public Vector2 LocalToGlobal(Vector2 point)
	{
		for (FNode node = this; node != null; node = node.container)
		{
			float r = -node.rotation * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			float px = point.x * node.scaleX, py = point.y * node.scaleY;
			point = new Vector2(node.x + px * c - py * s, node.y + px * s + py * c);
		}
		return point;
	}

	public Vector2 GlobalToLocal(Vector2 point)
	{
		List<FNode> chain = new List<FNode>();
		for (FNode node = this; node != null; node = node.container) chain.Add(node);
		for (int i = chain.Count - 1; i >= 0; i--)
		{
			FNode node = chain[i];
			float r = node.rotation * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			float dx = point.x - node.x, dy = point.y - node.y;
			point = new Vector2((dx * c - dy * s) / node.scaleX, (dx * s + dy * c) / node.scaleY);
		}
		return point;
	}

	public Vector2 GetLocalMousePosition()
	{
		return GlobalToLocal(Futile.MouseScreenPoint());
	}

	internal bool isOnStage
	{
		get
		{
			FNode root = this;
			while (root.container != null) root = root.container;
			return root is FStage && Futile._stages.Contains((FStage)root);
		}
	}
}

public class FContainer : FNode
{
	protected List<FNode> _childNodes = new List<FNode>();
	public bool shouldSortByZ;

	public void AddChild(FNode node)
	{
		node.RemoveFromContainer();
		_childNodes.Add(node);
		node.container = this;
	}

	public void RemoveChild(FNode node)
	{
		if (node.container != this) return;
		_childNodes.Remove(node);
		node.container = null;
	}

	// Children in the order they are drawn: later ones on top.
	internal List<FNode> drawOrder()
	{
		return shouldSortByZ ? _childNodes.OrderBy(n => n.sortZ).ToList() : new List<FNode>(_childNodes);
	}
}

public class FStage : FContainer
{
	public string name;
	public int layer;

	public FStage(string name) { this.name = name; }
}
