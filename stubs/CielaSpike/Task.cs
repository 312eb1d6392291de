// Stand-in for Thread Ninja (CielaSpike.Task, Ninja): a coroutine that runs on a worker thread until it yields Ninja.JumpToUnity, and on the frame loop until it yields Ninja.JumpBack.
using System;
using System.Collections;
using System.Threading;

namespace CielaSpike
{
	public static class Ninja
	{
		public static readonly object JumpToUnity = new object();
		public static readonly object JumpBack = new object();
	}

	// Run it with StartCoroutine(task); it starts on a worker thread.
	public class Task : IEnumerator
	{
		const int THREAD_PENDING = 0, THREAD_RUNNING = 1, ON_UNITY = 2, DONE = 3;

		readonly IEnumerator mRoutine;
		volatile int mState = THREAD_PENDING;
		volatile bool mCancelled;
		object mCurrent;

		public Task(IEnumerator routine) { mRoutine = routine; }

		public object Current { get { return mCurrent; } }
		public void Reset() { throw new NotSupportedException(); }
		public void Cancel() { mCancelled = true; }

		public bool MoveNext()
		{
			mCurrent = null;
			while (true) {
				if (mCancelled || mState == DONE) return false;
				if (mState == THREAD_RUNNING) return true;
				if (mState == THREAD_PENDING) {
					mState = THREAD_RUNNING;
					Thread t = new Thread(RunOnThread);
					t.IsBackground = true;
					t.Start();
					return true;
				}
				if (!mRoutine.MoveNext()) { mState = DONE; return false; }
				object y = mRoutine.Current;
				if (y == Ninja.JumpBack) { mState = THREAD_PENDING; continue; }
				if (y == Ninja.JumpToUnity) continue;
				mCurrent = y;
				return true;
			}
		}

		void RunOnThread()
		{
			try {
				while (!mCancelled) {
					if (!mRoutine.MoveNext()) { mState = DONE; return; }
					if (mRoutine.Current == Ninja.JumpToUnity) { mState = ON_UNITY; return; }
				}
			} catch (Exception e) {
				UnityEngine.Debug.LogError("Task: " + e);
				mState = DONE;
			}
		}
	}
}
