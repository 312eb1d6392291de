using System;
using System.Collections;
using UnityEngine;

// Runs a coroutine and keeps the last value it yielded in result.
// Without an owner it is run through at once (nested IEnumerators included).
public class CoroutineWithData
{
	public Coroutine coroutine { get; private set; }
	public object result;

	private IEnumerator mTarget;

	public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
	{
		mTarget = target;
		if (owner != null)
		{
			coroutine = owner.StartCoroutine(Run());
		}
		else
		{
			RunNow(target);
		}
	}

	private IEnumerator Run()
	{
		while (mTarget != null && mTarget.MoveNext())
		{
			result = mTarget.Current;
			yield return result;
		}
	}

	private void RunNow(IEnumerator e)
	{
		while (e != null && e.MoveNext())
		{
			IEnumerator nested = e.Current as IEnumerator;
			if (nested != null)
			{
				RunNow(nested);
			}
			else
			{
				result = e.Current;
			}
		}
	}
}
