/*
 * Awake runs in a fixed order: it reads the Memorizer file, then every table, then the save. The
 * save comes after the tables because each per-row dictionary is built from a table's keys under
 * save keys of the form "name_rowKey". Awake sets isLoadedAll last, and Inited lets coroutines
 * wait for it. Speed is not saved: ResetSpeed rebuilds it from the tables and the autoprod
 * dictionaries. Any code that changes autoprodNum or autoprodSpeed must call ResetSpeed again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the game's tables (Resources/DataFile, tab-separated, column 0 the key, file order kept)
/// and the player's save, which lives in Memorizer: loaded at start, saved every second and when
/// the app pauses or quits. Production grows every frame by Speed (times boostX during a boost).
/// </summary>
public class DataManager : SMonoBehaviour<DataManager> {

	public bool isLoadedAll;

	/// <summary>
	/// Each row keeps its key at index 0, so file column n is array index n. A repeated key keeps
	/// only the later row, so the counts below count distinct keys.
	/// </summary>
	public Dictionary<string, string[]> tableProd;
	public Dictionary<string, string[]> tableItem;
	public Dictionary<string, string[]> tableEnemy;
	public Dictionary<string, string[]> tableWeapon;
	public Dictionary<string, string[]> tableCharaStatus;
	public Dictionary<string, string[]> tableSomething;
	Dictionary<string, string[]> tableAchievement;
	/// <summary>
	/// These counts are taken once in Awake and are not updated later.
	/// </summary>
	public int tableProdNum;
	public int tableItemNum;
	public int tableAchivementNum;

	/// <summary>
	/// Production and its per-second speed are decimal. They are saved with ToString and read back
	/// with decimal.Parse, both in the current culture.
	/// </summary>
	public decimal Prod;
	public decimal Speed;
	/// <summary>
	/// This is raised only by SetAddProd calls whose isTouch is true.
	/// </summary>
	public int touch;
	public int touchLevel;
	public string TouchprodName;
	public float energy;
	public int charaLevel;
	// 3, 1, -1 and 0 mean "take the table's value" for status, speed, item status and limit.
	public Dictionary<string, int> autoprodStatus;
	public Dictionary<string, int> autoprodNum;
	public Dictionary<string, decimal> autoprodSpeed;
	public Dictionary<string, int> itemStatus;
	public Dictionary<string, int> itemNum;
	public Dictionary<string, string> itemAnnotation;
	public Dictionary<string, int> weaponStatus;
	public Dictionary<string, int> weaponNum;
	public Dictionary<string, int> weaponLimit;
	public Dictionary<string, int> achievement;
	// Seconds of boost left, and the production factor meanwhile.
	public decimal boost;
	public decimal boostX;

	public int logID;
	public int nowID;
	public bool isDead;
	int encountEnemy;
	int breakEnemy;
	/// <summary>
	/// The enemy log lives only in memory and is not part of SaveData, so it starts empty on every
	/// run.
	/// </summary>
	List<string[]> enemyLog = new List<string[]>();
	float saveTimer;

	/// <summary>
	/// Memorizer.Load must come before LoadSaveData, or every value falls back to its default. The
	/// tables must come before it too, because the per-row dictionaries take their keys from them.
	/// </summary>
	void Awake () {
		DontDestroyOnLoad(gameObject);
		Memorizer.Load();
		tableProd = LoadTable("Prod");
		tableItem = LoadTable("Item");
		tableEnemy = LoadTable("Enemy");
		tableWeapon = LoadTable("Weapon");
		tableCharaStatus = LoadTable("CharaStatus");
		tableSomething = LoadTable("Something");
		tableAchievement = LoadTable("Achievement");
		tableProdNum = tableProd.Count;
		tableItemNum = tableItem.Count;
		tableAchivementNum = tableAchievement.Count;
		LoadSaveData();
		isLoadedAll = true;
	}

	/// <summary>
	/// The asset must exist: Resources.Load gives null for a missing one, and text.text then
	/// throws.
	/// </summary>
	Dictionary<string, string[]> LoadTable (string name) {
		Dictionary<string, string[]> table = new Dictionary<string, string[]>();
		TextAsset text = Resources.Load<TextAsset>("DataFile/" + name);
		foreach (string line in text.text.Split('\n')) {
			// Stripping '\r' lets files with CRLF endings load; without it the last cell of each
			// row would keep the '\r'.
			string row = line.TrimEnd('\r');
			// This skips blank lines, including the empty piece after a final '\n'.
			if (row == string.Empty) continue;
			string[] cells = row.Split('\t');
			table[cells[0]] = cells;
		}
		return table;
	}

	void Update () {
		// The boost check comes before the countdown, so the frame that runs the boost out still
		// gets boostX for the whole frame. For example, Speed 2.5, boostX 3 and deltaTime 0.02 add
		// 0.15.
		Prod += Speed * (boost > 0 ? boostX : 1) * (decimal)Time.deltaTime;
		if (boost > 0) {
			boost -= (decimal)Time.deltaTime;
			// Clamping at zero keeps the saved value from going negative and makes BoostTimer
			// return empty.
			if (boost < 0) boost = 0;
		}
		saveTimer += Time.deltaTime;
		if (saveTimer >= 1f) {
			// The timer is reset to 0 rather than reduced by 1, so the leftover time is dropped
			// and saves come at intervals of one second or slightly more.
			saveTimer = 0;
			SaveData();
		}
	}

	void OnApplicationPause (bool pause) {
		// Only pausing saves; resuming does nothing here.
		if (pause) SaveData();
	}

	void OnApplicationQuit () {
		SaveData();
	}

	/// <summary>
	/// This ends on the first frame that sees isLoadedAll. Since Awake sets it, a coroutine started
	/// after Awake finishes at once.
	/// </summary>
	public IEnumerator Inited () {
		while (!isLoadedAll) {
			yield return null;
		}
	}

	/// <summary>
	/// An unknown key gives an empty array rather than an exception, so callers must check Length
	/// before they index the row.
	/// </summary>
	public string[] TableProdAt (string key) {
		return tableProd.ContainsKey(key) ? tableProd[key] : new string[0];
	}

	public string[] TableItemAt (string key) {
		return tableItem.ContainsKey(key) ? tableItem[key] : new string[0];
	}

	public string[] TableEnemyAt (string key) {
		return tableEnemy.ContainsKey(key) ? tableEnemy[key] : new string[0];
	}

	public string[] TableWeaponAt (string key) {
		return tableWeapon.ContainsKey(key) ? tableWeapon[key] : new string[0];
	}

	// Column 6 is a producer's production per unit.
	public void ResetSpeed () {
		// Starting from zero makes this a full recompute rather than an increment.
		Speed = 0;
		foreach (KeyValuePair<string, string[]> p in tableProd) {
			// Every table key must be present in autoprodSpeed and autoprodNum, which LoadSaveData
			// ensures. For example, column 6 "0.5", speed 2 and count 3 add 3 to Speed.
			Speed += decimal.Parse(p.Value[6]) * autoprodSpeed[p.Key] * autoprodNum[p.Key];
		}
	}

	public string BoostTimer () {
		if (boost <= 0) return string.Empty;
		// The seconds are rounded up, so 75.2 seconds gives 76 and shows as "1:16".
		int s = (int)Math.Ceiling(boost);
		return (s / 60) + ":" + (s % 60).ToString("00");
	}

	public void SetAddProd (decimal v, bool isTouch) {
		// No bounds are applied here, unlike SetSubProd.
		Prod += v;
		if (isTouch) touch++;
	}

	public void SetSubProd (decimal v, bool isEnemy) {
		Prod -= v;
		// Prod is floored at 0, so taking 50 from 30 leaves 0, not -20.
		if (Prod < 0) Prod = 0;
	}

	public void SetAddEnergy (float v) {
		// Energy is kept between 0 and 100, and its load default is 100.
		energy = Mathf.Clamp(energy + v, 0f, 100f);
	}

	public void SetSubEnergy (float v, bool isEnemy) {
		energy = Mathf.Clamp(energy - v, 0f, 100f);
	}

	public void CountEncountEnemy () {
		encountEnemy++;
	}

	public void BreakEnemyOnApp () {
		breakEnemy++;
	}

	public int PushEnemyLog (string key, string status, float damage, decimal destroy) {
		enemyLog.Add(new string[] { key, status, damage.ToString(), destroy.ToString() });
		// The returned count is the new entry's 1-based position in the log.
		return enemyLog.Count;
	}

	// Fills the share text's placeholders.
	public string Rep (string text) {
		// Both formats use the current culture; in en-US, Prod 1234567.8 gives "1,234,568" and
		// Speed 2.5 gives "2.5".
		return text.Replace("{prod}", Prod.ToString("N0")).Replace("{speed}", Speed.ToString("N1"));
	}

	/// <summary>
	/// Every key has a default, so a first run starts with Prod 0, energy 100, boostX 1 and
	/// TouchprodName "touchProd0". A stored value that does not parse makes the call throw.
	/// </summary>
	public void LoadSaveData () {
		Prod = decimal.Parse(Get("Prod", "0"));
		touch = int.Parse(Get("touch", "0"));
		touchLevel = int.Parse(Get("touchLevel", "0"));
		TouchprodName = Get("TouchprodName", "touchProd0");
		energy = float.Parse(Get("energy", "100"));
		charaLevel = int.Parse(Get("charaLevel", "0"));
		boost = decimal.Parse(Get("boost", "0"));
		boostX = decimal.Parse(Get("boostX", "1"));
		encountEnemy = int.Parse(Get("encountEnemy", "0"));
		breakEnemy = int.Parse(Get("breakEnemy", "0"));

		// A row added to the table later gets the default. A saved key whose row was removed is
		// not read, but it stays in the Memorizer file.
		autoprodStatus = LoadInts("autoprodStatus", tableProd, "3");
		autoprodNum = LoadInts("autoprodNum", tableProd, "0");
		autoprodSpeed = new Dictionary<string, decimal>();
		foreach (string key in tableProd.Keys) {
			autoprodSpeed[key] = decimal.Parse(Get("autoprodSpeed_" + key, "1"));
		}
		itemStatus = LoadInts("itemStatus", tableItem, "-1");
		itemNum = LoadInts("itemNum", tableItem, "0");
		itemAnnotation = new Dictionary<string, string>();
		foreach (string key in tableItem.Keys) {
			// Annotations are kept as text, with "false" as the default.
			itemAnnotation[key] = Get("itemAnnotation_" + key, "false");
		}
		weaponStatus = LoadInts("weaponStatus", tableWeapon, "0");
		weaponNum = LoadInts("weaponNum", tableWeapon, "0");
		weaponLimit = LoadInts("weaponLimit", tableWeapon, "0");
		achievement = LoadInts("achievement", tableAchievement, "0");
		// This runs last because it needs the table rows and both autoprod dictionaries.
		ResetSpeed();
	}

	string Get (string key, string def) {
		return Memorizer.HasKey(key) ? Memorizer.GetString(key) : def;
	}

	/// <summary>
	/// Each value is read from the key name + "_" + rowKey; for example, row "p1" of autoprodNum
	/// uses "autoprodNum_p1".
	/// </summary>
	Dictionary<string, int> LoadInts (string name, Dictionary<string, string[]> table, string def) {
		Dictionary<string, int> d = new Dictionary<string, int>();
		foreach (string key in table.Keys) {
			d[key] = int.Parse(Get(name + "_" + key, def));
		}
		return d;
	}

	/// <summary>
	/// Each SetString that changes a value rewrites the whole Memorizer file. One call here can
	/// therefore write the file many times, and it writes at least once whenever Prod has changed.
	/// </summary>
	void SaveData () {
		Memorizer.SetString("Prod", Prod.ToString());
		Memorizer.SetString("touch", touch.ToString());
		Memorizer.SetString("touchLevel", touchLevel.ToString());
		Memorizer.SetString("TouchprodName", TouchprodName);
		Memorizer.SetString("energy", energy.ToString());
		Memorizer.SetString("charaLevel", charaLevel.ToString());
		Memorizer.SetString("boost", boost.ToString());
		Memorizer.SetString("boostX", boostX.ToString());
		Memorizer.SetString("encountEnemy", encountEnemy.ToString());
		Memorizer.SetString("breakEnemy", breakEnemy.ToString());
		SaveAll("autoprodStatus", autoprodStatus);
		SaveAll("autoprodNum", autoprodNum);
		SaveAll("autoprodSpeed", autoprodSpeed);
		SaveAll("itemStatus", itemStatus);
		SaveAll("itemNum", itemNum);
		SaveAll("itemAnnotation", itemAnnotation);
		SaveAll("weaponStatus", weaponStatus);
		SaveAll("weaponNum", weaponNum);
		SaveAll("weaponLimit", weaponLimit);
		SaveAll("achievement", achievement);
	}

	/// <summary>
	/// Values are stored with ToString, which gives the current culture's number format for int and
	/// decimal; strings are stored unchanged.
	/// </summary>
	void SaveAll<V> (string name, Dictionary<string, V> d) {
		foreach (KeyValuePair<string, V> p in d) {
			Memorizer.SetString(name + "_" + p.Key, p.Value.ToString());
		}
	}
}
