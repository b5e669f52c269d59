// Stand-in for Unity's engine API: the player's frame loop (driven by the host and tests), Time and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime => 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static class EngineLoop
	{
		class Routine
		{
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public WWW wait;
			public int frame;
		}

		static readonly List<Routine> routines = new List<Routine>();
		static double time, fixedTime;

		// One frame: fixed steps catch up with the time passed, then Start/Update, then coroutines.
		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			Time.frameCount++;
			time += deltaTime;
			while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Behaviours())
					Run(b, "FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour b in Behaviours())
				Run(b, "Update");
			foreach (Routine r in routines.ToArray())
			{
				if (r.frame == Time.frameCount)
					continue;
				if (!r.owner || !r.owner.gameObject.activeInHierarchy)
					routines.Remove(r);
				else if (r.wait == null || r.wait.isDone)
				{
					r.frame = Time.frameCount;
					if (!Step(r))
						routines.Remove(r);
				}
			}
			Input.EndFrame();
		}

		// Destroys every object and clears coroutines, input, time and the physics world.
		public static void Reset()
		{
			foreach (GameObject g in GameObject.all.ToArray())
				Object.Destroy(g);
			routines.Clear();
			Input.Reset();
			time = fixedTime = 0;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			Physics.ResetWorld();
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner, frame = Time.frameCount };
			r.stack.Push(routine);
			if (Step(r))
				routines.Add(r);
		}

		// Runs the coroutine to its next yield; false when it has ended or thrown.
		static bool Step(Routine r)
		{
			while (true)
			{
				IEnumerator top = r.stack.Peek();
				try
				{
					if (!top.MoveNext())
					{
						r.stack.Pop();
						if (r.stack.Count == 0)
							return false;
						continue;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
					return false;
				}
				if (top.Current is IEnumerator inner)
					r.stack.Push(inner);
				else
				{
					r.wait = top.Current as WWW;
					return true;
				}
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in GameObject.all)
				foreach (Component c in g.components)
					if (c is MonoBehaviour b)
						list.Add(b);
			return list;
		}

		static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

		// Start runs once, before the behaviour's first FixedUpdate or Update.
		static void Run(MonoBehaviour b, string method)
		{
			if (!Live(b))
				return;
			if (!b.started)
			{
				b.started = true;
				b.Call("Start");
				if (!Live(b))
					return;
			}
			b.Call(method);
		}
	}
}
