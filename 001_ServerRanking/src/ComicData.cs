using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

// One koma (panel) of a comic. Comics with an ID over EVENT_COMIC_ID_BASE are limited-time (event) comics.
public class ComicData
{
	public const int EVENT_COMIC_ID_BASE = 1000;
	const string ABUNDLE_PREFIX = "comic_";
	const string ABUNDLE_EXT = ".unity3d";

	public short ID { get; set; }
	public byte KomaID { get; set; }
	// Tickets needed to unlock; 0 = free koma.
	public int UnlockTicketNum { get; set; }
	public string Message { get; set; }

	public bool IsNeedUnlock { get { return UnlockTicketNum > 0; } }

	public static string GetABundleFileName(int comicID)
	{
		return ABUNDLE_PREFIX + comicID + ABUNDLE_EXT;
	}

	// The comic ID of an asset bundle file name, or 0 if the name is not one.
	public static int FileNameToComicID(string fileName)
	{
		if (string.IsNullOrEmpty(fileName) || !fileName.StartsWith(ABUNDLE_PREFIX) || !fileName.EndsWith(ABUNDLE_EXT))
		{
			return 0;
		}
		int id;
		string num = fileName.Substring(ABUNDLE_PREFIX.Length, fileName.Length - ABUNDLE_PREFIX.Length - ABUNDLE_EXT.Length);
		return int.TryParse(num, out id) ? id : 0;
	}

	public static string GetDownloadURL(string baseURL, int comicID)
	{
		return (baseURL ?? string.Empty).TrimEnd('/') + "/" + GetABundleFileName(comicID);
	}
}

public static class ComicDataHelper
{
	public static bool IsEvent(ReadOnlyCollection<ComicData> datas, int comicID)
	{
		return comicID > ComicData.EVENT_COMIC_ID_BASE;
	}

	// The comic's komas indexed by KomaID (a missing koma, such as 0, is null). With byKomaID false the list
	// holds only the comic's komas, in KomaID order.
	public static List<ComicData> ToListForComicID(ReadOnlyCollection<ComicData> datas, int comicID, bool byKomaID = false)
	{
		List<ComicData> komas = datas.Where(d => d != null && d.ID == comicID).OrderBy(d => d.KomaID).ToList();
		if (!byKomaID)
		{
			return komas;
		}
		List<ComicData> list = new List<ComicData>();
		foreach (ComicData d in komas)
		{
			while (list.Count <= d.KomaID)
			{
				list.Add(null);
			}
			list[d.KomaID] = d;
		}
		return list;
	}

	// How many komas of the comic need unlocking.
	public static int GetUnlockableKomaNum(ReadOnlyCollection<ComicData> datas, int comicID)
	{
		return datas.Count(d => d != null && d.ID == comicID && d.IsNeedUnlock);
	}

	// The comic IDs, ascending: event comics with isEvent, regular ones without.
	public static List<short> GetComicIDList(ReadOnlyCollection<ComicData> datas, bool isEvent)
	{
		return datas.Where(d => d != null && IsEvent(datas, d.ID) == isEvent).Select(d => d.ID).Distinct().OrderBy(i => i).ToList();
	}

	// Number of regular (non-event) comics.
	public static int ComicIDNum(ReadOnlyCollection<ComicData> datas)
	{
		return GetComicIDList(datas, false).Count;
	}
}

// Object names of the komas in a comic's view prefab: "koma<ID>" for the art, "mask<ID>" for its lock mask.
public static class ComicUtil
{
	const string KOMA_PREFIX = "koma";
	const string MASK_PREFIX = "mask";

	public static string GetGameObjectNameFromKomaID(int komaID)
	{
		return KOMA_PREFIX + komaID;
	}

	public static string GetMaskObjectNameFromKomaID(int komaID)
	{
		return MASK_PREFIX + komaID;
	}

	// -1 for a name that is not a koma.
	public static int GetKomaIDFromGameObjectName(string name)
	{
		int id;
		if (name != null && name.StartsWith(KOMA_PREFIX) && int.TryParse(name.Substring(KOMA_PREFIX.Length), out id))
		{
			return id;
		}
		return -1;
	}

	public static string GetViewAssetName(int comicID)
	{
		return "ComicView_" + comicID;
	}

	public static List<UISprite> GetKomaSpritesInView(GameObject view)
	{
		List<UISprite> list = new List<UISprite>();
		foreach (UISprite sp in view.GetComponentsInChildren<UISprite>(true))
		{
			if (GetKomaIDFromGameObjectName(sp.name) != -1)
			{
				list.Add(sp);
			}
		}
		return list;
	}
}
