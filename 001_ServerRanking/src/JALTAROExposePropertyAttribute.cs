using System;

// Marks a property to show in the inspector; no effect at run time.
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class JALTAROExposePropertyAttribute : Attribute
{
}
