/*
 * Holds one advertising rule: two integer codes and two integer lists. ToString renders them on a
 * single bracketed text line.
 */
using System.Collections.Generic;

public class AdvertiseFlag {
	/// <summary>
	/// Both lists start empty rather than null, so a new instance prints as "Actions=[]" and
	/// "Restricts=[]".
	/// </summary>
	public AdvertiseFlag() {
		Kind = 0;
		Actions = new List<int>();
		RestrictType = 0;
		Restricts = new List<int>();
	}

	public int Kind { get; set; }
	[MiniJSONArray(typeof(int))] public List<int> Actions { get; set; }
	public int RestrictType { get; set; }
	[MiniJSONArray(typeof(int))] public List<int> Restricts { get; set; }

	public override string ToString() {
		string actionStr = string.Empty;
		{ System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The loop reads Count once into i and treats a null list as empty. A comma goes
			// before every item after the first, so [3,5] becomes "3,5".
			for (int i = Actions != null ? Actions.Count : 0, j = 0; j < i; j += 1) {
				if (sb.Length > 0) sb.Append(",");
				sb.Append(Actions[j]);
			}

			actionStr = sb.ToString();
		}

		string restricStr = string.Empty;
		{ System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = Restricts != null ? Restricts.Count : 0, j = 0; j < i; j += 1) {
				if (sb.Length > 0) sb.Append(",");
				sb.Append(Restricts[j]);
			}

			restricStr = sb.ToString();
		}

		return string.Format("[AdvertiseFlag Kind={0} Actions=[{1}] RestrictType={2} Restricts=[{3}]]", Kind, actionStr, RestrictType, restricStr);
	}
}
