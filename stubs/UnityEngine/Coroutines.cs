// Stand-in for Unity's engine (coroutines and what they wait for), written for this project's scripts; not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	// A running coroutine. It runs at once up to its first yield; then, in the coroutine step of later
	// frames, it resumes when what it yielded is over: null or a number (next frame), WaitForSeconds
	// (scaled time), WWW and AsyncOperation (when done), a nested IEnumerator or Coroutine (when it ends).
	public sealed class Coroutine : YieldInstruction
	{
		internal static List<Coroutine> running = new List<Coroutine>();

		MonoBehaviour owner;
		IEnumerator routine;
		internal bool done;
		int yieldFrame;
		double resumeTime;
		object waitFor;
		List<Coroutine> waiters = new List<Coroutine>();

		Coroutine() { }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			running.Add(co);
			co.Step();
			return co;
		}

		bool OwnerGone
		{
			get { return Object.IsNull(owner) || Object.IsNull(owner.gameObject) || !owner.gameObject.activeInHierarchy; }
		}

		void Step()
		{
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Host.ReportError(owner.GetType().Name + " coroutine", e);
				more = false;
			}
			if (!more)
			{
				// A coroutine waiting for this one goes on in the same frame.
				done = true;
				foreach (Coroutine w in waiters)
				{
					if (!w.done && !w.OwnerGone && w.Ready()) w.Step();
				}
				return;
			}
			object y = routine.Current;
			yieldFrame = Time.frameCount;
			waitFor = y;
			if (y is WaitForSeconds) resumeTime = Time.exactTime + ((WaitForSeconds)y).seconds - 1e-6;
			else if (y is IEnumerator) waitFor = Start(owner, (IEnumerator)y);
			if (waitFor is Coroutine) ((Coroutine)waitFor).waiters.Add(this);
		}

		bool Ready()
		{
			if (Time.frameCount <= yieldFrame) return false;
			if (waitFor is WaitForSeconds) return Time.exactTime >= resumeTime;
			if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
			if (waitFor is WWW) return ((WWW)waitFor).isDone;
			if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
			return true;
		}

		// The coroutine step of a frame.
		internal static void RunAll()
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done) continue;
				if (co.OwnerGone) { co.done = true; continue; }
				if (co.Ready()) co.Step();
			}
			running.RemoveAll(c => c.done);
		}
	}
}
