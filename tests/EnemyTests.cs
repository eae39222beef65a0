using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests {

	static bool Shown (string path) {
		return GameObject.Find(path).GetComponent<Renderer>().enabled;
	}

	// Puts the enemy on x, y pixels; a move under way ends there too.
	static void Hold (EnemyTemplate et, float x, float y) {
		CommonSetting cs = et.GetComponent<CommonSetting>();
		cs.x = et.sx = et.gx = x;
		cs.y = et.sy = et.gy = y;
		Player.Step();
	}

	[Fact]
	public void EnemyAppearsAttacksHidesIsDefeatedOrEscapes () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DataManager dm = DataManager.Instance;
			EnemyManager em = EnemyManager.Instance;
			string[] row = dm.tableSomething["Enemy"];
			float interval = float.Parse(row[1]), attacks = float.Parse(row[2]), life = float.Parse(row[3]), appear = float.Parse(row[4]);
			Assert.False(Shown("ProdScene/EnemyMark"));
			Assert.Equal(1f, GameObject.Find("ProdScene/EnergyBar/Bar").transform.localScale.x);

			// Its time passes with Prod under 100: no enemy until Prod reaches it.
			Player.RunSeconds(appear + 1f);
			Assert.False(em.isAppear);
			dm.Prod = 150;
			Assert.True(Player.RunUntil(() => em.isAppear, 1f));
			string key = em.key;
			Assert.Contains(key, dm.tableEnemy.Keys);
			Player.RunSeconds(1f);
			Assert.True(Shown("EnemyManager/" + key));
			Assert.True(Shown("EnemyManager/spore"));
			Assert.True(Shown("ProdScene/EnemyMark"));
			Assert.Equal("1", Memorizer.GetString("encountEnemy"));
			CommonSetting enemy = em.obj.GetComponent<CommonSetting>();
			CommonSetting spore = GameObject.Find("EnemyManager/spore").GetComponent<CommonSetting>();
			Assert.True(Mathf.Abs(spore.x - enemy.x) + Mathf.Abs(spore.y - enemy.y) < (Mathf.Abs(enemy.x) + Mathf.Abs(enemy.y)) / 2);
			Assert.Equal(enemy.z, spore.z);

			// The first attack: its share of the starting energy and Prod, and a red label.
			string[] drain = dm.TableEnemyAt(key)[7].Split(' ');
			decimal lost = decimal.Parse(drain[1]) / 100 * 150 / (decimal)attacks;
			Assert.True(Player.RunUntil(() => dm.energy < 100f, interval));
			Assert.Equal(100f - float.Parse(drain[0]) / 100f * 100f / attacks, dm.energy, 3);
			Assert.Equal(150 - lost, dm.Prod);
			TextMesh label = GameObject.Find(key + "/DamageTemplate").GetComponent<TextMesh>();
			Assert.Equal("-" + lost.ToString("N0"), label.text);
			Assert.Equal(Color.red.r, label.color.r);
			Assert.Equal(0f, label.color.g);
			Player.Step();
			Assert.Equal(dm.energy / 100f, GameObject.Find("ProdScene/EnergyBar/Bar").transform.localScale.x, 4);

			// Hidden in the purchase screen, whose buttons stay in front of it; a tap on it does nothing.
			Run.Tap("PurchaseButton");
			Assert.False(em.obj.GetComponent<Renderer>().enabled);
			Assert.False(GameObject.Find("EnemyManager/spore").GetComponent<Renderer>().enabled);
			EnemyTemplate et = em.obj.GetComponent<EnemyTemplate>();
			foreach (string button in new[] {"LinkFaceBook", "LinkLine", "LinkTwitter", "ADButton"}) {
				CommonSetting at = GameObject.Find(button).GetComponent<CommonSetting>();
				Hold(et, at.x, at.y);
				Run.Tap(button, 0.1f);
			}
			Hold(et, 250, 400);
			Assert.Equal(key, Player.Tap(key));
			Player.Step(2);
			Assert.True(em.isAppear);
			Run.Tap("ProdButton");
			Assert.True(Shown("EnemyManager/" + key));

			// Tapped in the production screen it is defeated: logged and counted.
			Assert.Equal(key, Player.Tap(key));
			Player.Step(2);
			Assert.False(em.isAppear);
			Assert.Null(GameObject.Find("EnemyManager/" + key));
			Assert.Null(GameObject.Find("EnemyManager/spore"));
			Assert.False(Shown("ProdScene/EnemyMark"));
			Assert.Equal(1, dm.logID);
			Player.RunSeconds(1.1f);
			Assert.Equal("1", Memorizer.GetString("breakEnemy"));

			// The next one, left alone, escapes when its life ends: logged, not counted as beaten.
			dm.Prod = 150;
			Assert.True(Player.RunUntil(() => em.isAppear, appear + 1f));
			Assert.False(Player.RunUntil(() => !em.isAppear, life - 1f));
			Assert.True(Player.RunUntil(() => !em.isAppear, 3f));
			Player.RunSeconds(1.1f);
			Assert.Equal(2, dm.logID);
			Assert.Equal("2", Memorizer.GetString("encountEnemy"));
			Assert.Equal("1", Memorizer.GetString("breakEnemy"));
			Assert.Empty(Player.Errors);
		}
	}

	// Draws enemies one after another (appear time 0, each defeated at once) and returns their keys.
	static string[] Draw (EnemyManager em, int n) {
		string[] keys = new string[n];
		for (int i = 0; i < n; i++) {
			Assert.True(Player.RunUntil(() => em.isAppear, 1f));
			keys[i] = em.key;
			em.OnDisappear("倒した", 0, 0);
		}
		return keys;
	}

	[Fact]
	public void DrawFollowsTheWeightsOfColumnFive () {
		using (GameServer.Server server = Boot.StartServer()) {
			Run.StartInMain(server);
			DataManager dm = DataManager.Instance;
			EnemyManager em = EnemyManager.Instance;
			em.appearTime = 0;
			dm.Prod = 1000;
			Assert.All(Draw(em, 10), k => Assert.Contains(k, dm.tableEnemy.Keys));
			dm.tableEnemy["doku1"][5] = "0";
			Assert.All(Draw(em, 10), k => Assert.Equal("doku2", k));
			dm.tableEnemy["doku1"][5] = "7";
			dm.tableEnemy["doku2"][5] = "0";
			Assert.All(Draw(em, 10), k => Assert.Equal("doku1", k));
			Assert.Empty(Player.Errors);
		}
	}

	[Fact]
	public void DrainsShareTheStartingValuesOverTheAttacks () {
		Player.Setup(Player.FindRoot(), Boot.NewDir());
		DataManager dm = new GameObject("DataManager").AddComponent<DataManager>();
		EnemyManager em = new GameObject("EnemyManager").AddComponent<EnemyManager>();
		Player.Step(2);
		Assert.All(dm.tableEnemy.Values, r => Assert.True(r.Length >= 8));
		// doku2: "30 20" -> 30% of energy and 20% of Prod, split over the attacks.
		Assert.Equal(10f, em.OnDamage("doku2", 3, 100f), 4);
		Assert.Equal(90f, dm.energy, 4);
		dm.Prod = 500;
		Assert.Equal(25m, em.OnDestroyed("doku2", 4, 500m));
		Assert.Equal(475m, dm.Prod);
		// A row without the drain column takes nothing.
		dm.tableEnemy["doku2"] = dm.tableEnemy["doku2"].Take(7).ToArray();
		Assert.Equal(0f, em.OnDamage("doku2", 3, 100f));
		Assert.Equal(0m, em.OnDestroyed("doku2", 3, 500m));
		Assert.Equal(90f, dm.energy, 4);
		Assert.Equal(475m, dm.Prod);
		// The takings stop at 0 energy and 0 Prod.
		Assert.Equal(100f, em.OnDamage("doku1", 1, 500f), 4);
		Assert.Equal(0f, dm.energy);
		dm.Prod = 50;
		Assert.Equal(100m, em.OnDestroyed("doku1", 1, 1000m));
		Assert.Equal(0m, dm.Prod);
	}
}
