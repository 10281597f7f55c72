// The match levels, "Map-Mode": one builder for the parts every mode shares, the mode adding its own.
using System;
using System.Linq;
using UnityEngine;

public static partial class Match {
	/// <summary>The weapons of the equipment screen, in its order; GearsManager's totalgearID holds them from slot 1, slot 0 being melee.</summary>
	public static readonly string[] Weapons = { "Rifle", "Shotgun", "Sniper" };
	public static readonly string[] SpecialGears = { "Grenade", "AirStrike" };

	/// <summary>The default inset of touch button i, in the 1280-wide units the button scripts scale from.</summary>
	public static Rect TouchButtonInset(int i) { return new Rect(1130 - i % 4 * 140, 40 + i / 4 * 140, 120, 120); }

	public static void Build(string map, string mode) {
		// Written by the match level's issue.
	}
}
