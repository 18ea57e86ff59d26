// Stand-in for the game's web servers (ads, social buttons, ratings, best times, online tracks).
// It is not the real servers: it answers only the requests the game's code makes, on 127.0.0.1,
// routed by the Host header the stand-in engine sends, from a small data folder and a state file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

/// <summary>
/// Listens for HTTP on the loopback address; a background thread accepts connections and hands each
/// to the thread pool. Serve reads the request head (at most 16384 bytes) and takes the host from
/// the Host header, or from an absolute request target. Answer routes GET and HEAD requests by host
/// and path. It serves files from the data folder, or passes rating and best-time queries to
/// ServerState. Those queries are accepted only when their Hash is the lowercase MD5 hex of the
/// track or time followed by a fixed suffix. Dispose stops the listener and waits up to two seconds
/// for the accept thread.
/// </summary>
public sealed class GameServer : IDisposable
{
	const string Secret = "HASH_SECRET_PLACEHOLDER"; // www.ratings.example's GetRating.php
	const string Salt = "HASH_SALT_PLACEHOLDER";     // www.trackserver.example's php pages

	readonly TcpListener listener;
	readonly Thread acceptThread;
	readonly string dataDir;
	readonly ServerState state;
	volatile bool stopped;

	public string Url { get; private set; }
	public int Port { get; private set; }

	GameServer(int port, string dataDir, string stateFile)
	{
		this.dataDir = Path.GetFullPath(dataDir ?? DefaultDataDir());
		state = new ServerState(Path.GetFullPath(stateFile ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerData", "server-state.txt")));
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Url = "http://127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture);
		acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" };
		acceptThread.Start();
	}

	/// <summary>Starts listening on 127.0.0.1:port (0 picks a free port). A null dataDir or stateFile takes the default.</summary>
	public static GameServer Start(int port, string dataDir, string stateFile)
	{
		return new GameServer(port, dataDir, stateFile);
	}

	public void Dispose()
	{
		if (stopped) return;
		stopped = true;
		listener.Stop();
		acceptThread.Join(2000);
	}

	/// <summary>The data folder copied beside the program, else stubs/GameServer/data found above the base or working directory.</summary>
	public static string DefaultDataDir()
	{
		string beside = Path.Combine(AppContext.BaseDirectory, "GameServerData");
		if (Directory.Exists(beside)) return beside;
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "stubs", "GameServer", "data");
				if (Directory.Exists(candidate)) return candidate;
			}
		}
		return beside;
	}

	public static int Main(string[] args)
	{
		int port = 8085;
		string data = null, stateFile = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port") port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
			else if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--state") stateFile = args[i + 1];
			else { Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR] [--state FILE]"); return 2; }
		}
		if (args.Length % 2 != 0) { Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR] [--state FILE]"); return 2; }
		using (GameServer server = Start(port, data, stateFile))
		{
			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; quit.Set(); });
			Console.WriteLine("Stand-in game server on " + server.Url + " (data " + server.dataDir + ", state " + server.state.FilePath + ")");
			quit.WaitOne();
		}
		return 0;
	}

	void AcceptLoop()
	{
		while (!stopped)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { if (stopped) return; continue; }
			ThreadPool.QueueUserWorkItem(_ => Serve(client));
		}
	}

	// One request per connection: read the request line and headers, answer, close.
	void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				client.ReceiveTimeout = 5000;
				client.SendTimeout = 5000;
				NetworkStream stream = client.GetStream();
				string head = ReadHead(stream);
				if (head == null) return;
				string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
				string[] requestLine = lines[0].Split(' ');
				if (requestLine.Length != 3) { Write(stream, new Reply(400, "bad request"), false); return; }
				string host = "";
				for (int i = 1; i < lines.Length; i++)
				{
					int colon = lines[i].IndexOf(':');
					if (colon > 0 && lines[i].Substring(0, colon).Trim().Equals("Host", StringComparison.OrdinalIgnoreCase))
						host = lines[i].Substring(colon + 1).Trim();
				}
				string target = requestLine[1];
				if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
				{
					Uri absolute;
					if (!Uri.TryCreate(target, UriKind.Absolute, out absolute)) { Write(stream, new Reply(400, "bad request"), false); return; }
					host = absolute.Host;
					target = absolute.PathAndQuery;
				}
				int portSep = host.LastIndexOf(':');
				if (portSep >= 0 && host.IndexOf(']') < portSep) host = host.Substring(0, portSep);
				string method = requestLine[0];
				Reply reply = method == "GET" || method == "HEAD" ? Answer(host.ToLowerInvariant(), target) : NotFound();
				Write(stream, reply, method == "HEAD");
			}
			catch (Exception) { }
		}
	}

	static string ReadHead(NetworkStream stream)
	{
		MemoryStream buffer = new MemoryStream();
		while (buffer.Length < 16384)
		{
			int b = stream.ReadByte();
			if (b < 0) return null;
			buffer.WriteByte((byte)b);
			byte[] bytes = buffer.GetBuffer();
			int n = (int)buffer.Length;
			if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
				return Encoding.ASCII.GetString(bytes, 0, n - 4);
		}
		return null;
	}

	static void Write(NetworkStream stream, Reply reply, bool headOnly)
	{
		string reason = reply.Status == 200 ? "OK" : reply.Status == 400 ? "Bad Request" : reply.Status == 403 ? "Forbidden" : "Not Found";
		string header = "HTTP/1.1 " + reply.Status + " " + reason + "\r\nContent-Type: " + reply.ContentType +
			"\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n";
		byte[] headerBytes = Encoding.ASCII.GetBytes(header);
		stream.Write(headerBytes, 0, headerBytes.Length);
		if (!headOnly) stream.Write(reply.Body, 0, reply.Body.Length);
		stream.Flush();
	}

	Reply Answer(string host, string target)
	{
		int q = target.IndexOf('?');
		string path = q < 0 ? target : target.Substring(0, q);
		Dictionary<string, string> query = ParseQuery(q < 0 ? "" : target.Substring(q + 1));
		const string adsPrefix = "/Motorbike/Ads/";
		const string tracksPrefix = "/Motorbike/tracks/";
		switch (host)
		{
			case "ads.example":
				if (path == adsPrefix + "adsurl.txt") return Text("http://ads.example" + adsPrefix);
				if (path.StartsWith(adsPrefix, StringComparison.Ordinal)) return DataFile("ads", Unescape(path.Substring(adsPrefix.Length)), null);
				break;
			case "www.gamesite.example":
				if (path == "/Motorbike/socialdesktop.txt") return DataFile("", "socialdesktop.txt", null);
				break;
			case "www.ratings.example":
				if (path == "/Motorbike/GetRating.php") return GetRating(query, Secret);
				break;
			case "www.trackserver.example":
				if (path == "/Motorbike/GetRating.php") return GetRating(query, Salt);
				if (path == "/Motorbike/SetRating.php") return SetRating(query);
				if (path == "/Motorbike/GetTime.php") return GetTime(query);
				if (path == "/Motorbike/tracklist.txt") return TrackList();
				if (path.StartsWith(tracksPrefix, StringComparison.Ordinal) && path.EndsWith(".trk", StringComparison.Ordinal))
					return DataFile("tracks", Unescape(path.Substring(tracksPrefix.Length)), "text/plain; charset=utf-8");
				break;
		}
		return NotFound();
	}

	Reply GetRating(Dictionary<string, string> query, string suffix)
	{
		string track;
		Reply refused = CheckTrack(query, suffix, out track);
		if (refused != null) return refused;
		return Text(state.Average(track));
	}

	Reply SetRating(Dictionary<string, string> query)
	{
		string track;
		Reply refused = CheckTrack(query, Salt, out track);
		if (refused != null) return refused;
		int rating;
		if (!query.ContainsKey("Rating") || !int.TryParse(query["Rating"], NumberStyles.None, CultureInfo.InvariantCulture, out rating) || rating < 1 || rating > 5)
			return new Reply(400, "bad rating");
		return Text(state.AddVote(track, rating));
	}

	Reply GetTime(Dictionary<string, string> query)
	{
		string track, time;
		if (!query.TryGetValue("Track", out track) || track.Length == 0) return new Reply(400, "no track");
		if (!query.TryGetValue("Time", out time) || time.Length == 0) return new Reply(400, "no time");
		if (!HashMatches(query, time + Salt)) return new Reply(403, "bad hash");
		double seconds;
		if (!double.TryParse(time, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || double.IsNaN(seconds) || double.IsInfinity(seconds) || seconds < 0)
			return new Reply(400, "bad time");
		return Text(state.AddTime(track, time, seconds));
	}

	static Reply CheckTrack(Dictionary<string, string> query, string suffix, out string track)
	{
		if (!query.TryGetValue("Track", out track) || track.Length == 0) return new Reply(400, "no track");
		if (!HashMatches(query, track + suffix)) return new Reply(403, "bad hash");
		return null;
	}

	static bool HashMatches(Dictionary<string, string> query, string hashed)
	{
		string hash;
		return query.TryGetValue("Hash", out hash) && string.Equals(hash, Md5Hex(hashed), StringComparison.OrdinalIgnoreCase);
	}

	public static string Md5Hex(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	Reply TrackList()
	{
		string folder = Path.Combine(dataDir, "tracks");
		List<string> lines = new List<string>();
		if (Directory.Exists(folder))
		{
			string[] files = Directory.GetFiles(folder, "*.trk");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string author = "";
				foreach (string line in File.ReadLines(file))
					if (line.StartsWith("author=", StringComparison.Ordinal)) { author = line.Substring(7).Trim(); break; }
				lines.Add(Path.GetFileNameWithoutExtension(file) + "|" + author);
			}
		}
		return Text(string.Join("\n", lines));
	}

	// A file directly inside data/<folder>; a name that leaves the folder, or a missing file, is 404.
	Reply DataFile(string folder, string name, string contentType)
	{
		if (name == null || name.Length == 0) return NotFound();
		string dir = Path.GetFullPath(Path.Combine(dataDir, folder)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string full;
		try { full = Path.GetFullPath(Path.Combine(dir, name)); }
		catch (Exception) { return NotFound(); }
		if (!full.StartsWith(dir, StringComparison.Ordinal) || Path.GetDirectoryName(full) + Path.DirectorySeparatorChar != dir || !File.Exists(full))
			return NotFound();
		string type = contentType ?? (full.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ? "image/jpeg" : "text/plain; charset=utf-8");
		return new Reply(200, File.ReadAllBytes(full), type);
	}

	static string Unescape(string s)
	{
		try { return Uri.UnescapeDataString(s); }
		catch (Exception) { return null; }
	}

	static Dictionary<string, string> ParseQuery(string query)
	{
		Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.Ordinal);
		foreach (string part in query.Split('&'))
		{
			if (part.Length == 0) continue;
			int eq = part.IndexOf('=');
			string key = Unescape(eq < 0 ? part : part.Substring(0, eq));
			string value = Unescape(eq < 0 ? "" : part.Substring(eq + 1));
			if (key != null && value != null) result[key] = value;
		}
		return result;
	}

	static Reply Text(string body) { return new Reply(200, body); }
	static Reply NotFound() { return new Reply(404, "not found"); }

	sealed class Reply
	{
		public readonly int Status;
		public readonly byte[] Body;
		public readonly string ContentType;
		public Reply(int status, string body) : this(status, Encoding.UTF8.GetBytes(body), "text/plain; charset=utf-8") { }
		public Reply(int status, byte[] body, string contentType) { Status = status; Body = body; ContentType = contentType; }
	}
}
