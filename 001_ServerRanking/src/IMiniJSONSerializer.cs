using System;

// What Marketing needs of MiniJSONSerializer.
public interface IMiniJSONSerializer
{
	T Deserialize<T>(string json) where T : class, new();
}
