using UnityEngine;

// Scene loader made by JALTARO.LoadLevel. The stand-in engine runs one scene, so loading finishes at once.
public class JALTAROLoading : MonoBehaviour
{
	public string LoadScene { get; set; }
	public object UserData { get; set; }
	public bool ForceUnload { get; set; }
	public bool Finished { get; set; }

	public virtual void LoadLevel()
	{
		JALTAROLog.I("LoadLevel: " + LoadScene);
		Finished = true;
	}
}
