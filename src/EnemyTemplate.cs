/*
 * Runs one wandering enemy. After DataManager reports everything loaded it reads its weakness list
 * and shared timing values, appears at a random spot, then each frame wanders, attacks on a timer
 * and counts down its lifetime. Each attack asks EnemyManager for energy and production losses,
 * adds them to running totals and spawns a red damage label. It ends by being touched in
 * ProdScene, reported as defeated, or by its lifetime running out, reported as escaped; both pass
 * the totals to EnemyManager.OnDisappear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyTemplate : MonoBehaviour {

    EnemyManager EM;
    CommonSetting CS;
    DataManager DM;
    SceneCreator SC;

    public string status = string.Empty;
    public float attackTime;
    public int attackCount;
    public int defaultAttackCount;
    public float lifetimer;
    float attacktimer;
    public string[] weakWeapon;
    public float moveTime = 1.0f;

    public float damage;
    public decimal destroy;
    public bool isUpdate;
    public decimal defaultProd;
    public float defaultEnergy;

    public bool isMove;
    public float moveTimer;
    public float gx, gy, sx, sy;

    public decimal oneDestroy;

    // Use this for initialization
    void Start () {

        EM = SMonoBehaviour<EnemyManager>.Instance;
        CS = this.GetComponent<CommonSetting>();
        SC = SMonoBehaviour<SceneCreator>.Instance;

        DM = SMonoBehaviour<DataManager>.Instance;
        // Captured once at start, so every attack's loss is computed from these starting values,
        // not current ones.
        defaultProd = DM.Prod;
        defaultEnergy = DM.energy;

        isUpdate = false;

        StartCoroutine(Init());
    }

    IEnumerator Init() {

        while (!DM.isLoadedAll) {
            yield return new WaitForSeconds(0.1f);
        }

        // Column 8 of this enemy's row, named by the game object, lists its weaknesses separated
        // by spaces.
        weakWeapon = DM.TableEnemyAt (this.gameObject.name) [8].Split (new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

        if (weakWeapon.Length == 0) {
            weakWeapon = new string[1];
            weakWeapon[0] = "Touch";
        }
        attacktimer = 0;
        // The shared "Enemy" row: column 1 is seconds between attacks, 2 the number of attacks, 3
        // the lifetime in seconds.
        attackTime = float.Parse(DM.tableSomething["Enemy"][1]);
        attackCount = int.Parse(DM.tableSomething["Enemy"][2]);
        lifetimer = float.Parse(DM.tableSomething["Enemy"][3]);
        defaultAttackCount = attackCount;

        isUpdate = true;
        status = "Disappear";
        Appear();
    }
	
	// Update is called once per frame
	void Update () {

        if (!isUpdate)
            return;

        // Move runs while the whole part of the remaining lifetime is a multiple of 10, e.g. at
        // 20.7 s but not 19.3 s; being called every frame in that second lets a started move
        // finish.
        if((int)lifetimer % 10 == 0)
            Move();

        lifetimer -= Time.deltaTime;

        // Attacks stop when attackCount reaches zero, while the lifetime keeps running.
        if(attackCount > 0) {
            attacktimer += Time.deltaTime;
            if (attacktimer > attackTime) {
                Attack();
                attacktimer = 0;
            }
        }

        // Once lifetime is negative, Disappear is called every frame; it does nothing until
        // tutorial flag 42 is set.
        if (lifetimer < 0)
            Disappear();
	}

    public void Appear() {

        // Random.Range with ints excludes the maximum, so y is 100 to 439.
        CS.x = Random.Range(20f, Global.BaseScreenWidth - 20f);
        CS.y = Random.Range(100, 440);
        CS.z = -50f;
        status = "Appear";
    }

    public void Move() {

        // A new goal is picked only when no move is in progress, and the start point is fixed
        // then.
        if(!isMove) {
            moveTimer = 0;
            isMove = true;
            gx = Random.Range(0f, Global.BaseScreenWidth);
            gy = Random.Range(100, 440);
            sx = CS.x;
            sy = CS.y;
        }

        moveTimer += Time.deltaTime;
        // Linear blend from start to goal: with moveTime 1 and moveTimer 0.25, x = 0.75·sx +
        // 0.25·gx.
        CS.x = sx * (moveTime - moveTimer) + gx * moveTimer;
        CS.y = sy * (moveTime - moveTimer) + gy * moveTimer;
        CS.z = -50f;
        status = "Move";

        if(moveTimer > 1f) {
            moveTimer = 0;
            isMove = false;
        }
    }

    public void Attack() {
        damage += EM.OnDamage(EM.key, defaultAttackCount, defaultEnergy);
        destroy += EM.OnDestroyed(EM.key, defaultAttackCount, defaultProd);

        // On the first attack the count is still at its default, so the label always shows the
        // first attack's loss.
        if (defaultAttackCount == attackCount)
            oneDestroy = destroy;

        attackCount--;

        // The label is created as a child and set up through SendMessage("Init").
        GameObject inst = SylaRiaFramework.Util.CreateGameObject ("Lib/EnemyManager/DamageTemplate", "DamageTemplate", transform);
		SylaRiaFramework.TextData text;
		text = new SylaRiaFramework.TextData ();
		text.color = Color.red;
		text.pos = this.transform.position;
        text.mes = "-" + oneDestroy.ToString("N0");
		inst.SendMessage ("Init", text);

    }
    
    public void Disappear() {
        if(!SylaRiaFramework.App.isTutorial[42])
            return;

        status = "Disappear";
        EM.OnDisappear("逃げた", damage, destroy, false);
    }

    public void OnTouch() {
        if (SC.nowScene.name != "ProdScene")
            return;
        status = "Defeat";
        EM.OnDisappear("倒した",damage, destroy,true);

        // チュートリアル用
        if (SylaRiaFramework.App.isTutorial[41] && SylaRiaFramework.App.isTutorial[42] == false) {
            // Completing this tutorial step is stored through Memorizer under "isTutorial" plus
            // the step number before the number advances.
            SylaRiaFramework.App.isTutorial [42] = true;
            Memorizer.SetString ("isTutorial" + SylaRiaFramework.App.tutorial_num, "true");
            Debug.Log ("チュートリアル" + SylaRiaFramework.App.tutorial_num + "完了");
            SylaRiaFramework.App.tutorial_num++;
        }
    }

    /// <summary>
    /// Finds the first weapon name contained in str; if that weapon is in stock, one is used up and
    /// the enemy is reported defeated, returning true, otherwise false with nothing changed.
    /// </summary>
    bool CheckWeakWeapon(string str) {
        string weapon = string.Empty;
        foreach(KeyValuePair<string, int> data in DM.weaponNum) {
            if(str.IndexOf(data.Key) >= 0) {
                weapon = data.Key;
                break;
            }
        }

        if(!DM.weaponNum.ContainsKey(weapon))
            return false;

        if(DM.weaponNum[weapon] > 0) {
            DM.weaponNum [weapon]--;
            status = "Defeat";
            EM.OnDisappear("倒した", damage, destroy, true);
            return true;
        }

        return false;
    }

}
