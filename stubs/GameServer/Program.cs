// Stand-in for the game's servers (game API, account, purchases, ranking, analytics, transfer, content edge): start-up, arguments, TLS and the constants file writer.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	public static class Program
	{
		public const int DefaultPort = 18080;
		public const int DefaultTlsPort = 18443;
		public const string PfxPassword = "gameserver";

		public static int Main(string[] args)
		{
			int port = DefaultPort, tlsPort = DefaultTlsPort;
			string data = null, pfx = null;
			string state = "";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--tls-port": tlsPort = int.Parse(args[i + 1]); break;
					case "--data": data = args[i + 1]; break;
					case "--pfx": pfx = args[i + 1]; break;
					case "--state": state = args[i + 1]; break;
					case "--make-cert": MakeCert(args[i + 1]); return 0;
					case "--write-constants":
						Constants.Write(args[i + 1], port, tlsPort, Thumbprint(pfx ?? DefaultPfx()));
						return 0;
					default: Console.Error.WriteLine("usage: --port N --tls-port M --data DIR [--pfx FILE] [--state FILE] | --write-constants PATH | --make-cert PFX"); return 2;
				}
			}
			// What the servers keep (players, gifts, passwords) lasts across runs in this file ("--state none": in memory only).
			if (state == "") state = Path.Combine(Path.GetTempPath(), "gameserver-" + port + ".json");
			if (state == "none") state = null;
			Host.LogRequests = true;
			Host host = Host.Start(port, tlsPort, data, pfx, state);
			Console.WriteLine("GameServer listening on http://127.0.0.1:{0}/ and https://127.0.0.1:{1}/ (data {2}, state {3})", port, tlsPort, host.Api.DataDir, state);
			host.App.WaitForShutdownAsync().GetAwaiter().GetResult();
			return 0;
		}

		public static string DefaultPfx()
		{
			return Path.Combine(AppContext.BaseDirectory, "gameserver.pfx");
		}

		public static string DefaultData()
		{
			string d = Path.Combine(AppContext.BaseDirectory, "data");
			return Directory.Exists(d) ? d : Path.Combine("stubs", "GameServer", "data");
		}

		// The hash Network's certificate check compares: X509Certificate.GetCertHashString() (SHA-1, upper-case hex).
		public static string Thumbprint(string pfx)
		{
			using (var c = X509CertificateLoader.LoadPkcs12FromFile(pfx, PfxPassword))
			{
				return c.GetCertHashString().ToUpperInvariant();
			}
		}

		// Made once; the shipped gameserver.pfx came from this.
		static void MakeCert(string path)
		{
			using (RSA rsa = RSA.Create(2048))
			{
				var req = new CertificateRequest("CN=127.0.0.1 game server stand-in", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				var san = new SubjectAlternativeNameBuilder();
				san.AddIpAddress(IPAddress.Loopback);
				san.AddDnsName("localhost");
				req.CertificateExtensions.Add(san.Build());
				using (var cert = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(30)))
				{
					File.WriteAllBytes(path, cert.Export(X509ContentType.Pfx, PfxPassword));
					Console.WriteLine(cert.GetCertHashString());
				}
			}
		}
	}

	// Runs the stand-in in this process (tests) or from Main.
	public class Host : IDisposable
	{
		public static bool LogRequests;
		public WebApplication App;
		public Api Api;

		public static Host Start(int port, int tlsPort, string dataDir = null, string pfx = null, string stateFile = null)
		{
			Host h = new Host();
			h.Api = new Api(dataDir ?? Program.DefaultData(), stateFile);
			X509Certificate2 cert = X509CertificateLoader.LoadPkcs12FromFile(pfx ?? Program.DefaultPfx(), Program.PfxPassword);
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(o =>
			{
				o.Listen(IPAddress.Loopback, port);
				if (tlsPort > 0)
				{
					o.Listen(IPAddress.Loopback, tlsPort, l => l.UseHttps(cert));
				}
			});
			h.App = builder.Build();
			// each request and its answer's status, on this program's output
			h.App.Use(async (ctx, next) => { await next(); if (LogRequests) Console.WriteLine("GameServer: {0} {1} -> {2}", ctx.Request.Method, ctx.Request.Path, ctx.Response.StatusCode); });
			new PhotonRelay().Map(h.App);
			h.App.Run(h.Api.Handle);
			h.App.StartAsync().GetAwaiter().GetResult();
			return h;
		}

		public void Dispose()
		{
			App.StopAsync().GetAwaiter().GetResult();
			((IDisposable)App).Dispose();
		}
	}
}
