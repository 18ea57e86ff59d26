// Stand-in for the game's servers, not the real ones: the ratings and best times of the stand-in
// GameServer, kept in a plain text file of its own (read at start, rewritten on each change).
// Lines: "rating <track> <votes> <sum of votes>" and "time <track> <best time as sent>", the track name URL-escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

sealed class ServerState
{
	public readonly string FilePath;
	readonly Dictionary<string, int[]> ratings = new Dictionary<string, int[]>(StringComparer.Ordinal); // votes, sum
	readonly Dictionary<string, string> bestTimes = new Dictionary<string, string>(StringComparer.Ordinal);
	readonly object gate = new object();

	public ServerState(string filePath)
	{
		FilePath = filePath;
		if (!File.Exists(filePath)) return;
		foreach (string line in File.ReadAllLines(filePath))
		{
			string[] parts = line.Split(' ');
			int votes, sum;
			double time;
			if (parts.Length == 4 && parts[0] == "rating" && int.TryParse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out votes)
				&& int.TryParse(parts[3], NumberStyles.None, CultureInfo.InvariantCulture, out sum))
				ratings[Uri.UnescapeDataString(parts[1])] = new[] { votes, sum };
			else if (parts.Length == 3 && parts[0] == "time" && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out time))
				bestTimes[Uri.UnescapeDataString(parts[1])] = parts[2];
		}
	}

	public string Average(string track)
	{
		lock (gate)
		{
			int[] r;
			if (!ratings.TryGetValue(track, out r) || r[0] == 0) return "0";
			return ((double)r[1] / r[0]).ToString("0.##", CultureInfo.InvariantCulture);
		}
	}

	public string AddVote(string track, int rating)
	{
		lock (gate)
		{
			int[] r;
			if (!ratings.TryGetValue(track, out r)) ratings[track] = r = new int[2];
			r[0]++;
			r[1] += rating;
			Save();
			return Average(track);
		}
	}

	/// <summary>Records a time (the text as sent, already checked to be a number) and answers the track's best.</summary>
	public string AddTime(string track, string time, double seconds)
	{
		lock (gate)
		{
			string best;
			if (!bestTimes.TryGetValue(track, out best) || seconds < double.Parse(best, CultureInfo.InvariantCulture))
			{
				bestTimes[track] = best = time;
				Save();
			}
			return best;
		}
	}

	void Save()
	{
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, int[]> r in ratings)
			text.Append("rating ").Append(Uri.EscapeDataString(r.Key)).Append(' ').Append(r.Value[0].ToString(CultureInfo.InvariantCulture))
				.Append(' ').Append(r.Value[1].ToString(CultureInfo.InvariantCulture)).Append('\n');
		foreach (KeyValuePair<string, string> t in bestTimes)
			text.Append("time ").Append(Uri.EscapeDataString(t.Key)).Append(' ').Append(t.Value).Append('\n');
		Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
		string temp = FilePath + ".tmp";
		File.WriteAllText(temp, text.ToString());
		File.Move(temp, FilePath, true);
	}
}
