/*
 * Stand-in for the game's servers (download, game and redeem hosts), which cannot be had: a small
 * HTTP server on 127.0.0.1 answering the requests the scripts build.
 *   GET /download/<name>                      the shipped data file StreamingAssets/CSV/<name>
 *   GET .../plane.do?action=A21019            {"iRet":0,"list":[{"serverTime":<epoch ms now>}]}
 *   GET .../plane.do?action=A21037&cdk=&androidId=
 *                                             {"cdk","giftId","mark","status"}: 1 granted, 0 wrong
 *                                             code, 2 this device already used it, 3 used by another
 * The redeem codes (code,giftId) are read from Server/RedeemCodes.csv beside the build; each server
 * remembers the codes used while it runs. Start() serves on a free port and returns it; the Player
 * points WWW.HostMap at it. Each request it answers is printed to the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
	public class GameServer
	{
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly string dataPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "CSV");
		private readonly Dictionary<string, int> codes = new Dictionary<string, int>();
		private readonly Dictionary<string, string> usedBy = new Dictionary<string, string>();

		public static int Start()
		{
			GameServer server = new GameServer();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Server", "RedeemCodes.csv")))
			{
				string[] cells = line.Split(',');
				int giftId;
				if (cells.Length >= 2 && int.TryParse(cells[1], out giftId))
					server.codes[cells[0].Trim()] = giftId;
			}
			server.listener.Start();
			new Thread(server.Serve) { IsBackground = true }.Start();
			return ((IPEndPoint)server.listener.LocalEndpoint).Port;
		}

		private void Serve()
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Answer(client)) { IsBackground = true }.Start();
			}
		}

		private void Answer(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string requestLine = reader.ReadLine() ?? string.Empty;
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }
				string[] parts = requestLine.Split(' ');
				byte[] body = null;
				string type = "application/json";
				if (parts.Length >= 2 && parts[0] == "GET")
				{
					Uri uri = new Uri("http://host" + parts[1]);
					if (uri.AbsolutePath.StartsWith("/download/"))
					{
						string file = Path.Combine(dataPath, Path.GetFileName(Uri.UnescapeDataString(uri.AbsolutePath)));
						if (File.Exists(file))
							body = File.ReadAllBytes(file);
						type = "text/csv";
					}
					else if (uri.AbsolutePath.EndsWith("/plane.do"))
					{
						Dictionary<string, string> query = ParseQuery(uri.Query);
						string action;
						query.TryGetValue("action", out action);
						if (action == "A21019")
							body = Encoding.UTF8.GetBytes("{\"iRet\":0,\"list\":[{\"serverTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "}]}");
						else if (action == "A21037")
							body = Encoding.UTF8.GetBytes(Redeem(Get(query, "cdk"), Get(query, "androidId")));
					}
				}
				Console.WriteLine("Server: " + requestLine + (body != null ? " 200" : " 404"));
				string head = body != null
					? "HTTP/1.1 200 OK\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"
					: "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
				byte[] headBytes = Encoding.ASCII.GetBytes(head);
				stream.Write(headBytes, 0, headBytes.Length);
				if (body != null)
					stream.Write(body, 0, body.Length);
			}
		}

		private string Redeem(string cdk, string androidId)
		{
			int giftId = 0;
			int status;
			lock (usedBy)
			{
				string user;
				if (!codes.TryGetValue(cdk, out giftId))
					status = 0;
				else if (usedBy.TryGetValue(cdk, out user))
					status = user == androidId ? 2 : 3;
				else
				{
					usedBy[cdk] = androidId;
					status = 1;
				}
			}
			string mark = status == 1 ? "ok" : status == 0 ? "wrong code" : "used";
			return "{\"cdk\":\"" + cdk.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",\"giftId\":" + giftId
				+ ",\"mark\":\"" + mark + "\",\"status\":" + status + "}";
		}

		private static string Get(Dictionary<string, string> query, string key)
		{
			string value;
			return query.TryGetValue(key, out value) ? value : string.Empty;
		}

		private static Dictionary<string, string> ParseQuery(string query)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (string pair in query.TrimStart('?').Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0)
					result[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
			return result;
		}
	}
}
