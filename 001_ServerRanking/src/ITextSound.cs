using System;
using UnityEngine;

// Component that plays a sound with a text; nothing is played here.
public class ITextSound : MonoBehaviour
{
	public virtual void Play()
	{
	}
}
