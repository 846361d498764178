// The 82 pets: one row each, "set.setID scenarios product flags achievement"
// (flags: r avRandom, s secret, t tryenabled; product "-" none, else the store id after com.example.hop.).
using UnityEngine;

public static partial class Scene
{
	/// <summary>
	/// Example: "0.9 9 pet9 t -1" goes to set 0, slot 9, with scenarios {9}, a store product,
	/// tryenabled set and achievement -1. In "0.0 1,1 - r -1", the scenario list holds 1 twice.
	/// </summary>
	static readonly string[] petRows = {
		"0.0 1,1 - r -1", "0.1 16 - s 1", "0.2 15 - r -1", "0.3 22,9 - r -1", "0.4 4 - r -1", "0.5 11 - rt -1",
		"0.6 18,17 - r -1", "0.7 25 - r -1", "0.8 7 - r -1", "0.9 9 pet9 t -1", "1.0 21 - r -1", "1.1 3 - r -1",
		"1.2 10,8 - r -1", "1.3 17 - rt -1", "1.4 24 - r -1", "1.5 6,16 - r -1", "1.6 13 - r -1", "1.7 9 - s 2",
		"1.8 2,24 - r -1", "1.9 9 - - -1", "2.0 16 - - -1", "2.1 23,7 - rt -1", "2.2 5 - r -1", "2.3 12 - r -1",
		"2.4 0 - r -1", "2.5 1 - rt -1", "2.6 8 - r -1", "2.7 11 - s 3", "2.8 22 - r -1", "2.9 4 - rt -1",
		"3.0 11,6 - r -1", "3.1 18 - r -1", "3.2 25 - r -1", "3.3 7,14 - rt -1", "3.4 14 - r -1", "3.5 21 - r -1",
		"3.6 3,22 - r -1", "3.7 10 - rt -1", "3.8 15 - r -1", "3.9 24,5 - r -1", "4.0 6 - r -1", "4.1 7 - s 4",
		"4.2 20,13 - r -1", "4.3 2 - r -1", "4.4 9 - r -1", "4.5 16,21 - rt -1", "4.6 23 - r -1", "4.7 5 - r -1",
		"4.8 12,4 - r -1", "4.9 19 - rt -1", "5.0 1 - r -1", "5.1 8,12 - r -1", "5.2 15 - r -1", "5.3 22 - rt -1",
		"5.4 4,20 - r -1", "5.5 11 - r -1", "5.6 18 - r -1", "5.7 25,3 - rt -1", "5.8 7 - r -1", "5.9 14 - r -1",
		"6.0 21,11 - r -1", "6.1 3 - - 8", "6.2 10 - - 9", "6.3 17,19 - - 10", "6.4 24 - - 11", "6.5 6 - - 12",
		"6.6 13,2 - - 13", "6.7 20 - - 14", "6.8 2 - r -1", "6.9 24 - - 5", "7.0 24 - - 6", "7.1 23 - - 7",
		"7.2 5,18 - - 7", "7.3 12 - - 7", "7.4 5 pet74 t -1", "7.5 1 - r -1", "7.6 8 - r -1", "7.7 22 - r -1",
		"7.8 22,9 - - 15", "7.9 23 - r -1", "8.0 23 - r -1", "8.1 23 - rt -1" };
	/// <summary>
	/// Filled by BuildPets, one prefab per row and in row order; unlock prefs and store lookups
	/// index pets by this order.
	/// </summary>
	static GameObject[] pets;

	// Names from the "miimos" section of L_EN, for the sprites and the prefab names.
	static string[] PetNames()
	{
		// Names come from the lines after the "## miimos" header. TrimEnd lets a trailing carriage
		// return still match.
		string[] names = new string[petRows.Length];
		TextAsset l = Resources.Load("L_EN") as TextAsset;
		string[] lines = l != null ? l.text.Split('\n') : new string[0];
		int at = System.Array.FindIndex(lines, x => x.TrimEnd() == "## miimos") + 1;
		// Falls back to "pet" plus the index when the resource or header is missing (FindIndex
		// gives -1, so at is 0) or the lines run out.
		for (int i = 0; i < names.Length; i++) names[i] = at > 0 && at + i < lines.Length ? lines[at + i].Trim() : "pet" + i;
		return names;
	}

	static void BuildPets()
	{
		string[] names = PetNames();
		pets = new GameObject[petRows.Length];
		// One set per ten rows plus one, each with ten sprite slots, so a row's set must be below
		// the count and its setID 0 to 9.
		MiimoSet[] sets = new MiimoSet[petRows.Length / 10 + 1];
		for (int i = 0; i < sets.Length; i++)
		{
			sets[i] = Add<MiimoSet>(Go(i.ToString(), PR));
			sets[i].tex = new Sprite[10];
			Reg("miimos/" + i, sets[i].gameObject);
		}
		for (int i = 0; i < petRows.Length; i++)
		{
			string[] r = petRows[i].Split(' ');
			GameObject g = Go(names[i], PR);
			Add<SpriteRenderer>(g);
			Character c = Add<Character>(g);
			string[] s = r[0].Split('.');
			c.set = int.Parse(s[0]);
			c.setID = int.Parse(s[1]);
			// The pet's own sprite, named like the pet, fills its slot in its set.
			sets[c.set].tex[c.setID] = Spr(names[i]);
			c.scenarios = System.Array.ConvertAll(r[1].Split(','), int.Parse);
			// "-" gives an empty product, which Purchases skips when registering ids.
			c.product = r[2] == "-" ? "" : "com.example.hop." + r[2];
			// Flags are matched by Contains, so "rt" sets both avRandom and tryenabled in any
			// order.
			c.avRandom = r[3].Contains("r");
			c.secret = r[3].Contains("s");
			c.tryenabled = r[3].Contains("t");
			c.achievement = int.Parse(r[4]);
			// Store animation dips to 1.05 at half time and returns to 1 at 1 s.
			c.storeAnim = Curve(0, 1, 0.5f, 1.05f, 1, 1);
			pets[i] = g;
		}
	}
}
