/*
 * The save is a string dictionary held in memory. Load replaces it from the file, HasKey and
 * GetString read it, and SetString or DeleteAll rewrite the whole file. Load must come before any
 * read; otherwise reads see the empty starting dictionary, and the next write replaces the file
 * with only the keys set since then.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Key/value save kept in persistentDataPath/memorizer.tsv, one "key<TAB>value" line each.
/// Every change is written at once.
/// </summary>
public static class Memorizer {

	static Dictionary<string, string> data = new Dictionary<string, string>();

	static string path {
		get { return Application.persistentDataPath + "/memorizer.tsv"; }
	}

	public static void Load () {
		data = new Dictionary<string, string>();
		if (!File.Exists(path)) return;
		foreach (string line in File.ReadAllLines(path)) {
			// The line is split at the first tab, so a value keeps any later tabs but a key cannot
			// hold one. A value holding a line break comes back as separate lines. Lines without a
			// tab are skipped.
			int i = line.IndexOf('\t');
			if (i < 0) continue;
			data[line.Substring(0, i)] = line.Substring(i + 1);
		}
	}

	public static bool HasKey (string key) {
		return data.ContainsKey(key);
	}

	public static string GetString (string key) {
		string value;
		// A missing key gives an empty string rather than throwing.
		return data.TryGetValue(key, out value) ? value : string.Empty;
	}

	public static void SetString (string key, string value) {
		// Setting a key to its current value skips the disk write.
		if (HasKey(key) && data[key] == value) return;
		data[key] = value;
		Save();
	}

	public static void DeleteAll () {
		data.Clear();
		Save();
	}

	static void Save () {
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> p in data) {
			sb.Append(p.Key).Append('\t').Append(p.Value).Append('\n');
		}
		File.WriteAllText(path, sb.ToString());
	}
}
