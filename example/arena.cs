/*
 * Builds the game's scene in code on an emptied engine: the ground, the player with its camera,
 * inactive templates for items and for the player's shell and missile, one tank template per type,
 * and the spawner that is given those tanks and four spawn points. Templates are made once here
 * and only cloned later. fire clones a player shot template, aims it from above the player at a
 * target and activates it. tank wires each template's parts into the body's tank_ai and ai_hp
 * fields, and the small static helpers do the object, collider and particle work.
 */
using UnityEngine;

/// <summary>
/// What the game's scene holds, built in code: the ground, the player with the main camera, the spawn
/// points, the spawner with a tank template of each type, the items and the player's weapons.
/// </summary>
public class arena {

	public GameObject player;
	public reborn_con reborn;
	public GameObject[] tanks = new GameObject[4];	//TANK预制，类型0到3
	public GameObject[] items = new GameObject[3];	//道具预制
	public GameObject player_paodan;	//玩家炮弹
	public GameObject player_daodan;	//玩家导弹

	public arena (){
		// Clears the engine's objects, timers and touching pairs first, since every part() call
		// below registers its object there; a second arena built without it would leave the first
		// scene running alongside.
		Engine.Reset();
		GameObject ground = part("ground", null, new Vector3(0, -0.5f, 0));
		ground.tag = "ground";
		box(ground, new Vector3(400, 1, 400), false);

		player = part("player", null, Vector3.zero);
		player.tag = "Player";
		player.AddComponent<player_hp>();
		// box returns the collider so its center can be lifted: a 3-high box centered at 1.5 spans
		// y 0 to 3, standing on the ground, whose top is at 0 (center -0.5, height 1).
		box(player, new Vector3(2, 3, 2), false).center = new Vector3(0, 1.5f, 0);
		// As a child of the player it follows 12 up and 20 behind, and the 30 degree turn about X
		// tilts it down toward the player.
		GameObject view = part("camera", player, new Vector3(0, 12, -20));
		view.tag = "MainCamera";
		view.transform.rotation = Quaternion.Euler(new Vector3(30, 0, 0));
		view.AddComponent<Camera>();

		int i;
		for(i = 0; i < items.Length; i++)
		{
			items[i] = part("item" + i, null, Vector3.zero);
			items[i].tag = "item";
			items[i].active = false;
		}

		player_paodan = shot("player_paodan", null, false);
		player_paodan.AddComponent<paodan_con>().paodan_smork = smork(player_paodan);
		player_paodan.active = false;
		// Made with part and box rather than shot, so the missile template has a trigger box but
		// no Rigidbody, and fire skips its push.
		player_daodan = part("player_daodan", null, Vector3.zero);
		box(player_daodan, new Vector3(0.5f, 0.5f, 0.5f), true);
		player_daodan.AddComponent<daodan_con>().daodan_smork = smork(player_daodan);
		player_daodan.active = false;

		//武器，血量，分数，速度，射程，行为周期，开火周期
		tanks[0] = tank(0, 100, 10, 3, 30, 3, 3);
		tanks[1] = tank(1, 60, 15, 5, 25, 2, 2);
		tanks[2] = tank(2, 150, 25, 4, 30, 2.5f, 3);
		tanks[3] = tank(3, 200, 40, 6, 15, 2, 2);

		reborn = part("reborn", null, Vector3.zero).AddComponent<reborn_con>();
		reborn.tank_all = tanks;
		reborn.reborn_pos = new GameObject[] { part("pos0", null, new Vector3(-25, 0, 35)), part("pos1", null, new Vector3(0, 0, 45)),
			part("pos2", null, new Vector3(25, 0, 35)), part("pos3", null, new Vector3(40, 0, 15)) };
	}

	//玩家开火：从玩家位置朝目标发射，代替玩家的输入
	public GameObject fire (GameObject template, GameObject target){
		// Starts 2 above the player's origin and aims 1 above the target's: with the player at the
		// origin and a target at (0, 0, 20), the direction is (0, -1, 20), almost level.
		Vector3 from = player.transform.position + new Vector3(0, 2, 0);
		GameObject new_shot = Object.Instantiate(template, from, Quaternion.LookRotation(target.transform.position + Vector3.up - from)) as GameObject;
		// Only the missile template carries daodan_con; for a shell the lookup gives null and no
		// target is set.
		daodan_con daodan = (daodan_con)new_shot.GetComponent("daodan_con");
		if(daodan)
			daodan.target = target;
		new_shot.active = true;
		if(new_shot.rigidbody)
			new_shot.rigidbody.AddRelativeForce(Vector3.forward * 3000);
		return new_shot;
	}

	/// <summary>
	/// Makes one template: an untagged root, so that searches by ai_tank count bodies, with a body
	/// holding the collider, a 10-mass Rigidbody, tank_ai and ai_hp. Weapon 0 gets the cannon, 1
	/// the machine gun, 2 both, and 3 the self-destruct blast.
	/// </summary>
	GameObject tank (int weapon, int hp, int score, float speed, float range, float ai_time, float fire_time){
		GameObject root = part("tank" + weapon, null, Vector3.zero);
		GameObject body = part("body", root, Vector3.zero);
		body.tag = "ai_tank";
		box(body, new Vector3(3, 2, 4), false).center = new Vector3(0, 1, 0);
		body.AddComponent<Rigidbody>().mass = 10;

		tank_ai ai = body.AddComponent<tank_ai>();
		ai.tank_body = body;
		ai.weapon = weapon;
		ai.tank_speed = speed;
		ai.shecheng = range;
		ai.ai_time = ai_time;
		ai.fire_time = fire_time;
		ai.paotai_speed = 0.05f;
		ai.tank_paotai = part("paotai", body, new Vector3(0, 1.8f, 0));
		ai.tank_paotai.AddComponent<AudioSource>();
		ai.paotai_body = part("paotai_body", ai.tank_paotai, Vector3.zero);
		ai.shadow = part("shadow", body, Vector3.zero);

		ai_hp life = body.AddComponent<ai_hp>();
		life.tank_hp = hp;
		life.tank_score = score;
		life.item_all = items;
		life.gailv = 0.5f;
		life.texani_obj = part("texani", body, Vector3.zero);
		life.texani_obj.AddComponent<Renderer>();

		if(weapon == 0 || weapon == 2)
		{//火炮
			ai.paodan = shot("paodan", ai.paotai_body, true);
			ai_paodan_con paodan = ai.paodan.AddComponent<ai_paodan_con>();
			paodan.damage = 2;
			paodan.paodan_smork = emitter(part("paodan_smork", ai.paodan, Vector3.zero));
			paodan.paodan_smork.AddComponent<AudioSource>();
			paodan.paodan_suikuai = emitter(part("paodan_suikuai", ai.paodan, Vector3.zero));
			ai.tank_fire = part("tank_fire", ai.paotai_body, new Vector3(0, 0, 2));
			ai.tank_fire_smork = emitter(part("tank_fire_smork", ai.tank_fire, Vector3.zero));
		}
		if(weapon == 1 || weapon == 2)
		{//机枪
			ai.tank_jiqiang = emitter(part("jiqiang", ai.tank_paotai, new Vector3(0.6f, 0, 0)));
			ai.tank_jiqiang.particleEmitter.emit = false;
			ai.tank_jiqiang.AddComponent<AudioSource>();
			ai.tank_zidan = shot("zidan", ai.tank_jiqiang, true);
			ai.tank_zidan.rigidbody.mass = 2;
			ai_zidan_con zidan = ai.tank_zidan.AddComponent<ai_zidan_con>();
			zidan.damage = 1;
			zidan.zidan = ai.tank_zidan;
			ai.jiqiang_fire = part("jiqiang_fire", ai.tank_jiqiang, new Vector3(0, 0, 1.5f));
			ai.jiqiang_fire.AddComponent<Renderer>().enabled = false;
		}
		if(weapon == 3)
		{//自爆
			ai.tank_bigboom = emitter(part("bigboom", body, Vector3.zero));
			ai.tank_bigboom.AddComponent<AudioSource>();
			ai.tank_bigboom.AddComponent<doom_con>();
			ai.tank_bigboom_suikuai = emitter(part("bigboom_suikuai", ai.tank_bigboom, Vector3.zero));
		}
		return root;
	}

	//炮弹和子弹：触发器和刚体，敌人的略微向上发射
	GameObject shot (string name, GameObject parent, bool gravity){
		// Places the projectile 2 in front of its parent with a 0.3 trigger box; one with gravity
		// starts turned -5 degrees about X, which tips its forward slightly upward, and one
		// without flies level.
		GameObject new_shot = part(name, parent, new Vector3(0, 0, 2));
		new_shot.transform.localRotation = Quaternion.Euler(new Vector3(gravity ? -5 : 0, 0, 0));
		box(new_shot, new Vector3(0.3f, 0.3f, 0.3f), true);
		new_shot.AddComponent<Rigidbody>().useGravity = gravity;
		return new_shot;
	}

	GameObject smork (GameObject parent){
		GameObject new_smork = emitter(part("smork", parent, Vector3.zero));
		new_smork.AddComponent<doom_con>();
		new_smork.active = false;
		return new_smork;
	}

	static GameObject emitter (GameObject go){
		go.AddComponent<ParticleEmitter>();
		return go;
	}

	static Collider box (GameObject go, Vector3 size, bool trigger){
		Collider c = go.AddComponent<Collider>();
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	static GameObject part (string name, GameObject parent, Vector3 local){
		GameObject go = new GameObject(name);
		if(parent)
			go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		return go;
	}
}
