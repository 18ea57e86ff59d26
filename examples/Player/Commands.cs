// The example player's commands: each drives the stand-in engine through its Host API the way a
// player (or Unity's own loop) would, or prints what is on screen and in the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Commands
{
	public const string Usage = "commands: frames N | click X Y | key NAME | hold NAME | release NAME | mouse X Y | place NAME X Y Z | screen | objects | quit";

	/// <summary>
	/// Runs one command line. Returns false after quit, true otherwise. Blank lines and lines
	/// starting with '#' do nothing.
	/// </summary>
	public static bool Run(string line, TextWriter output)
	{
		string text = line.Trim();
		if (text.Length == 0 || text.StartsWith("#")) return true;
		int space = text.IndexOf(' ');
		string command = space < 0 ? text : text.Substring(0, space);
		string rest = space < 0 ? string.Empty : text.Substring(space + 1).Trim();
		string[] args = rest.Length == 0 ? new string[0] : rest.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float x, y, z;
		int n;
		switch (command)
		{
			case "frames":
				if (args.Length != 1 || !int.TryParse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < 0) break;
				Host.Frames(n);
				return true;
			case "click":
				// The click answers in the next frame (button down) and ends in the frame after.
				if (args.Length != 2 || !Number(args[0], out x) || !Number(args[1], out y)) break;
				Host.Click(x, y);
				Host.Frames(2);
				return true;
			case "key":
				if (rest.Length == 0) break;
				Host.Press(rest);
				Host.Frame();
				Host.Release(rest);
				Host.Frame();
				return true;
			case "hold":
				if (rest.Length == 0) break;
				Host.Press(rest);
				return true;
			case "release":
				if (rest.Length == 0) break;
				Host.Release(rest);
				return true;
			case "mouse":
				if (args.Length != 2 || !Number(args[0], out x) || !Number(args[1], out y)) break;
				Host.MouseMove(x, y);
				return true;
			case "place":
				// The name may hold spaces; the last three words are the position.
				if (args.Length < 4 || !Number(args[args.Length - 3], out x) || !Number(args[args.Length - 2], out y) || !Number(args[args.Length - 1], out z)) break;
				string name = string.Join(" ", args, 0, args.Length - 3);
				GameObject target = GameObject.Find(name);
				if (target == null)
				{
					output.WriteLine("no object " + name);
					return true;
				}
				target.transform.position = new Vector3(x, y, z);
				return true;
			case "screen":
				if (args.Length != 0) break;
				PrintScreen(output);
				return true;
			case "objects":
				if (args.Length != 0) break;
				PrintObjects(output);
				return true;
			case "quit":
				Host.Quit();
				return false;
		}
		output.WriteLine(Usage);
		return true;
	}

	/// <summary>One line per control drawn in the last frame.</summary>
	public static void PrintScreen(TextWriter output)
	{
		foreach (GUIControl control in Host.Screen)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(control.Kind);
			sb.Append(' ').Append(Format(control.Rect));
			if (!string.IsNullOrEmpty(control.Text)) sb.Append(" \"").Append(control.Text.Replace("\n", "\\n")).Append('"');
			if (control.Texture != null) sb.Append(" texture=").Append(control.Texture.Length > 0 ? control.Texture : "(unnamed)");
			if (control.Value != null) sb.Append(" value=").Append(control.Value);
			if (!control.Enabled) sb.Append(" disabled");
			if (control.Owner != null) sb.Append(" <").Append(control.Owner).Append('>');
			output.WriteLine(sb.ToString());
		}
	}

	/// <summary>One line per scene object: hierarchy path, world position, component types.</summary>
	public static void PrintObjects(TextWriter output)
	{
		List<string> lines = new List<string>();
		foreach (GameObject go in Host.SceneObjects)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(PathOf(go.transform));
			Vector3 p = go.transform.position;
			sb.Append(" (").Append(F(p.x)).Append(", ").Append(F(p.y)).Append(", ").Append(F(p.z)).Append(')');
			foreach (Component component in go.GetComponents(typeof(Component)))
			{
				if (component is Transform) continue;
				sb.Append(' ').Append(component.GetType().Name);
			}
			if (!go.activeSelf) sb.Append(" inactive");
			lines.Add(sb.ToString());
		}
		foreach (string l in lines) output.WriteLine(l);
	}

	public static string PathOf(Transform t)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
		return path;
	}

	static string Format(Rect r)
	{
		return "(" + F(r.x) + "," + F(r.y) + "," + F(r.width) + "," + F(r.height) + ")";
	}

	static string F(float v)
	{
		return v.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static bool Number(string s, out float value)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
}
