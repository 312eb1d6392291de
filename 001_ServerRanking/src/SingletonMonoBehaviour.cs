using System;
using System.Reflection;
using UnityEngine;

// One live component of type T: found in the scene or created on first use of Instance.
public class SingletonMonoBehaviour<T> : MonoBehaviour, ISingletonMonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;
	private static Type mSingletonType;
	private bool mAwakeSingletonDone;

	public static void SetSingletonType(Type type)
	{
		mSingletonType = type;
	}

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				Type type = mSingletonType ?? typeof(T);
				T found = UnityEngine.Object.FindObjectOfType(type) as T;
				if (found == null && !type.IsAbstract)
				{
					GameObject go = new GameObject(type.Name);
					found = go.AddComponent(type) as T;
				}
				// Awake normally registers it; this covers a component whose Awake has not run.
				if (mInstance == null)
				{
					mInstance = found;
				}
			}
			return mInstance;
		}
	}

	public bool isSingletonObject
	{
		get { return mInstance != null && (object)mInstance == (object)this; }
	}

	protected virtual void Awake()
	{
		if (mInstance != null && (object)mInstance != (object)this)
		{
			// A second copy removes itself so only one stays registered.
			UnityEngine.Object.Destroy(this);
			return;
		}
		mInstance = this as T;
		if (mAwakeSingletonDone)
		{
			return;
		}
		mAwakeSingletonDone = true;
		// The subclasses declare AwakeSingleton privately, so it is found by name.
		for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			MethodInfo m = t.GetMethod("AwakeSingleton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null)
			{
				try
				{
					m.Invoke(this, null);
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException ?? e;
				}
				break;
			}
		}
	}

	protected virtual void OnDestroy()
	{
		if ((object)mInstance == (object)this)
		{
			mInstance = null;
		}
	}
}
