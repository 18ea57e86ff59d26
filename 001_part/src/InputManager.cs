using UnityEngine;
using System.Collections.Generic;

// The pad and keyboard buttons of players 1 and 2, read through UnityEngine.Input.
// Every name maps to one keyboard key per player and to that player's joystick button
// ("joystick N button M"); the axes LX and LY map to two keys per player (-1 and +1) and,
// when no key of the axis is held, to the joystick axes "JoyN X" and "JoyN Y".
public static class InputManager {

	// name -> { player 1 key, player 2 key, joystick button number }
	private static Dictionary<string, string[]> buttons = new Dictionary<string, string[]>() {
		{ "A",   new string[] { "z",      "[1]", "0" } },	// brake
		{ "B",   new string[] { "x",      "[2]", "1" } },	// throttle
		{ "X",   new string[] { "c",      "[3]", "2" } },	// reverse
		{ "Y",   new string[] { "v",      "[4]", "3" } },
		{ "LT",  new string[] { "q",      "[7]", "4" } },	// reverse
		{ "RT",  new string[] { "e",      "[9]", "5" } },	// throttle
		{ "X1",  new string[] { "escape", "[5]", "7" } },	// start / menu
		{ "DPU", new string[] { "up",     "i",   "8" } },
		{ "DPD", new string[] { "down",   "k",   "9" } },
		{ "DPL", new string[] { "left",   "j",   "10" } },
		{ "DPR", new string[] { "right",  "l",   "11" } }
	};

	// name -> { player 1 key -1, player 1 key +1, player 2 key -1, player 2 key +1, joystick axis }
	private static Dictionary<string, string[]> axes = new Dictionary<string, string[]>() {
		{ "LX", new string[] { "a", "d", "f", "h", "X" } },
		{ "LY", new string[] { "s", "w", "g", "t", "Y" } }
	};

	public static bool GetButton(string name, int player) {
		string[] keys = Keys(name, player);
		if (keys == null) return false;
		return Input.GetKey(keys[0]) || Input.GetKey(keys[1]);
	}

	public static bool GetButtonDown(string name, int player) {
		string[] keys = Keys(name, player);
		if (keys == null) return false;
		return Input.GetKeyDown(keys[0]) || Input.GetKeyDown(keys[1]);
	}

	public static bool GetButtonUp(string name, int player) {
		string[] keys = Keys(name, player);
		if (keys == null) return false;
		return Input.GetKeyUp(keys[0]) || Input.GetKeyUp(keys[1]);
	}

	public static float GetAxis(string name, int player) {
		string[] row;
		if ((player != 1 && player != 2) || !axes.TryGetValue(name, out row)) return 0f;
		int k = (player - 1) * 2;
		float value = 0f;
		if (Input.GetKey(row[k])) value -= 1f;
		if (Input.GetKey(row[k + 1])) value += 1f;
		if (value == 0f) value = Input.GetAxis("Joy" + player + " " + row[4]);
		return Mathf.Clamp(value, -1f, 1f);
	}

	// The keyboard key and the joystick button of a name for a player, or null.
	private static string[] Keys(string name, int player) {
		string[] row;
		if ((player != 1 && player != 2) || !buttons.TryGetValue(name, out row)) return null;
		return new string[] { row[player - 1], "joystick " + player + " button " + row[2] };
	}
}
