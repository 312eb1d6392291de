// Stand-in for the game's servers: writes Data/Network/android.bin (NetworkConstants_Android.Load's field order; big-endian, 16-bit length-prefixed UTF-8) pointing at this stand-in.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
	public static class Constants
	{
		public static void Write(string path, int port, int tlsPort, string certHash)
		{
			string h = "http://127.0.0.1:" + port + "/";
			const string KEY = "placeholder";
			var f = new List<object>
			{
				"JP", "placeholder-salt", "asdjp", "X-Game-",
				h, h + "client/", h + "social/", h + "account/", h + "bijin/", h,
				h + "cram/", h + "cram2/", h + "cram/dau.php", h + "music/", h + "pages/moregames.html",
				h + "pages/infobar-app.html", h + "pages/infobar.html", h + "campaign/", h + "pages/help.html", h + "pages/store.html",
				h + "reward/", h + "reward/noah/", h + "reward/adways/", h + "transfer/",
				"0", KEY, "0", "0", KEY, KEY,
				0, KEY, 0, KEY, 0, 0, KEY, 0,
				"0", KEY, "0", KEY,
				"0", KEY, "0", "0", KEY,
				0, KEY, "0", 0, KEY, "0",
				KEY, KEY, KEY,
				KEY, KEY, "0", "0", h + "pages/loading.html", h + "pages/eula.html",
				"0", KEY,
				"0", "0", "0",
				new string[] { certHash },
				"127.0.0.1:" + tlsPort, h + "pages/privacy.html", "asdjp",
			};
			using (var w = new BinaryWriter(File.Create(path)))
			{
				foreach (object o in f)
				{
					if (o is int i)
					{
						w.Write((byte)(i >> 24)); w.Write((byte)(i >> 16)); w.Write((byte)(i >> 8)); w.Write((byte)i);
					}
					else if (o is string[] a)
					{
						Short(w, a.Length);
						foreach (string s in a) Utf(w, s);
					}
					else
					{
						Utf(w, (string)o);
					}
				}
			}
		}

		static void Short(BinaryWriter w, int n)
		{
			w.Write((byte)(n >> 8)); w.Write((byte)n);
		}

		static void Utf(BinaryWriter w, string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			Short(w, b.Length);
			w.Write(b);
		}
	}
}
