using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, run through the scripts on the start's arena and the stand-in engine's
/// frame loop.
/// </summary>
public class jobs {

	arena game;

	public jobs (){
		PlayerPrefs.DeleteAll();
		Random.seed = 1;
		reborn_con.killed = 0;
		reborn_con.score = 0;
		game = new arena();
	}

	//one tank of that type, cloned and activated as reborn_con does, with the spawner kept out
	tank_ai tank (int type, Vector3 at){
		// The spawner is switched off and every template deactivated before cloning, as
		// Instantiate copies each object's active flag; the clone is then the only active ai_tank
		// body that FindWithTag below can return.
		game.reborn.gameObject.active = false;
		foreach(GameObject template in game.tanks)
			template.SetActiveRecursively(false);
		(Object.Instantiate(game.tanks[type], at, Quaternion.identity) as GameObject).SetActiveRecursively(true);
		return (tank_ai)GameObject.FindWithTag("ai_tank").GetComponent("tank_ai");
	}

	//a clone of a shell or bullet template, flying
	static GameObject shot (GameObject template, Vector3 at, Vector3 velocity){
		// The clone keeps the template's inactive flag, so it is activated here, and its velocity
		// is set outright instead of by a force.
		GameObject new_shot = Object.Instantiate(template, at, Quaternion.identity) as GameObject;
		new_shot.active = true;
		new_shot.rigidbody.velocity = velocity;
		return new_shot;
	}

	/// <summary>
	/// Moves the player, then calls ai() 100 times and keeps each distinct action; with Random
	/// seeded in the constructor, the set is the same on every run.
	/// </summary>
	static SortedSet<int> actions (tank_ai ai, Vector3 player){
		ai.player.transform.position = player;
		SortedSet<int> seen = new SortedSet<int>();
		for(int i = 0; i < 100; i++)
		{
			ai.ai();
			seen.Add(ai.action);
		}
		return seen;
	}

	[Fact]
	public void tank_chooses_its_action_by_distance (){
		tank_ai ai = tank(0, new Vector3(20, 0, 40));
		// One frame first, so the tank's Start has run before ai() is called by hand.
		Engine.Run(0.02f);
		Assert.Equal(new[] { 2 }, actions(ai, new Vector3(20, 0, 0)));	//out of range
		Assert.Equal(new[] { 0, 1, 2 }, actions(ai, new Vector3(20, 0, 20)));
		Assert.Equal(new[] { 0, 1 }, actions(ai, new Vector3(20, 0, 35)));	//within 10
	}

	[Fact]
	public void tank_drives_and_aims_its_turret (){
		tank_ai ai = tank(0, new Vector3(20, 0, 30));	//out of range, facing away
		ai.ai_time = 100;
		// With the player at the origin, the way to it is minus the tank's position; after 3 s the
		// dot of forward with it must rise by over 1, and the distance must fall by over 2.
		Vector3 to_player = -ai.transform.position.normalized;
		float facing = Vector3.Dot(ai.transform.forward, to_player), far = ai.transform.position.magnitude;
		Engine.Run(3);
		Assert.Equal(2, ai.action);
		Assert.True(Vector3.Dot(ai.transform.forward, to_player) > facing + 1);
		Assert.True(ai.transform.position.magnitude < far - 2);

		ai.action = 1;
		ai.random_zhi = 0.9f;
		Vector3 heading = ai.transform.forward;
		Engine.Run(0.5f);
		// Cross(forward, right) has y = +1 in this left-handed frame, so a positive y means the
		// tank turned to its right.
		Assert.True(Vector3.Cross(heading, ai.transform.forward).y > 0.05f);

		ai.action = 0;
		float speed = ai.move_speed;
		// The turret body is set to its firing recoil of -0.2 and the tank is tipped; within 1 s
		// the speed must fall below half, the turret body return to 0, the tank stand upright and
		// the turret aim level at the player.
		ai.paotai_body.transform.localPosition = new Vector3(0, 0, -0.2f);
		ai.transform.eulerAngles = new Vector3(85, ai.transform.eulerAngles.y, 0);	//tipped over
		Engine.Run(1);
		Assert.True(ai.move_speed < speed / 2);
		Assert.Equal(0, ai.paotai_body.transform.localPosition.z);
		Assert.True(ai.transform.up.y > 0.99f);
		Vector3 aim = ai.tank_paotai.transform.forward, to = -ai.transform.position;
		to.y = 0;
		Assert.Equal(0, aim.y, 3);
		Assert.True(Vector3.Dot(aim, to.normalized) > 0.99f);
	}

	[Fact]
	public void cannon_fires_in_range_only (){
		tank_ai ai = tank(0, new Vector3(10, 0, 50));	//out of range
		Engine.Run(1.1f);
		Assert.Empty(Object.FindObjectsOfType(typeof(ai_paodan_con)));
		game.player.transform.position = new Vector3(10, 0, 30);
		ai.fire_ai();
		Assert.Equal(-0.2f, ai.paotai_body.transform.localPosition.z);
		Assert.True(ai.tank_paotai.audio.isPlaying);
		ai_paodan_con shell = (ai_paodan_con)Assert.Single(Object.FindObjectsOfType(typeof(ai_paodan_con)));
		float start = Vector3.Distance(shell.transform.position, ai.transform.position);
		Engine.Run(0.1f);
		Assert.True(Vector3.Distance(shell.transform.position, ai.transform.position) > start + 2);
		Engine.Run(4.1f);
		Assert.True(ai.tank_fire_smork.particleEmitter.particleCount > 1);	//fires again by itself
	}

	[Fact]
	public void machine_gun_fires_a_burst (){
		tank_ai ai = tank(1, new Vector3(20, 0, 60));	//out of range: only the burst that Start sets
		HashSet<Object> bullets = new HashSet<Object>();
		// Each frame's bullets go into a set, since a bullet can be gone before the run ends; the
		// set counts each clone once.
		for(int frame = 0; frame < 150; frame++)
		{
			Engine.Run(0.02f);
			bullets.UnionWith(Object.FindObjectsOfType(typeof(ai_zidan_con)));
			if(frame == 50)
				Assert.True(ai.tank_jiqiang.particleEmitter.emit && ai.tank_jiqiang.audio.isPlaying && ai.jiqiang_fire.renderer.enabled);
		}
		Assert.Equal(8, bullets.Count);	//one each 0.4 s for 3 s
		Engine.Run(0.1f);
		Assert.False(ai.tank_jiqiang.particleEmitter.emit || ai.tank_jiqiang.audio.isPlaying || ai.jiqiang_fire.renderer.enabled);
	}

	[Fact]
	public void self_destruct_leaves_its_blast_and_kills_the_tank (){
		tank_ai ai = tank(3, new Vector3(10, 0, 40));	//out of range
		Engine.Run(0.1f);
		Vector3 stood = ai.transform.position;
		game.player.transform.position = stood + new Vector3(5, 0, 0);
		for(int i = 0; i < 50 && ai.tank_bigboom.transform.parent; i++)
			ai.fire_ai();
		Assert.True(ai.tank_bigboom.active);
		Assert.True(Vector3.Distance(stood, ai.tank_bigboom.transform.position) < 0.01f);
		// The tank is moved out of sight while its blast stays where it stood; the tank is
		// destroyed between 0.9 and 1.1 s later and counted as a kill.
		Assert.Equal(-100, ai.transform.position.y);
		Engine.Run(0.9f);
		Assert.True(ai);
		Engine.Run(0.2f);
		Assert.False(ai);
		Assert.Equal(1, reborn_con.killed);
	}

	[Fact]
	public void enemy_shell_hurts_the_player_and_goes (){
		tank_ai ai = tank(0, new Vector3(60, 0, 60));	//out of range
		Engine.Run(0.1f);
		int damage = ((ai_paodan_con)ai.paodan.GetComponent("ai_paodan_con")).damage;
		// The player's box spans y 0 to 3, so a shell 6 ahead at height 1.5, moving at 30 toward
		// it, hits in about 0.2 s; the second drops at 20 from height 1 into the ground, and the
		// third climbs away from everything.
		GameObject hit = shot(ai.paodan, new Vector3(0, 1.5f, 6), new Vector3(0, 0, -30));
		GameObject ground = shot(ai.paodan, new Vector3(10, 1, 10), new Vector3(0, -20, 0));
		GameObject unhit = shot(ai.paodan, new Vector3(-10, 5, 10), new Vector3(0, 5, 0));
		Engine.Run(0.5f);
		Assert.Equal(100 - damage, player_hp.player_hp_static);
		Assert.False(hit);
		Assert.False(ground);
		Assert.True(unhit);
		Engine.Run(1.1f);
		Assert.False(unhit);
	}

	[Fact]
	public void enemy_bullet_hurts_the_player_and_lasts_by_type (){
		tank_ai ai = tank(1, new Vector3(20, 0, 60));
		Engine.Run(0.02f);
		ai_zidan_con con = (ai_zidan_con)ai.tank_zidan.GetComponent("ai_zidan_con");
		GameObject hit = shot(ai.tank_zidan, new Vector3(0, 1.5f, 6), new Vector3(0, 0, -30));
		Engine.Run(0.3f);
		Assert.Equal(100 - con.damage, player_hp.player_hp_static);
		Assert.False(hit);

		float[] life = { 1, 0.5f, 0.3f };
		for(con.type = 0; con.type < 3; con.type++)
		{
			// Each lifetime is checked 0.06 s before and after its end; from y 50 a bullet falls
			// only about 4.9 in 1 s, so it touches nothing in between.
			GameObject bullet = shot(ai.tank_zidan, new Vector3(-10, 50, 0), Vector3.zero);
			Engine.Run(life[con.type] - 0.06f);
			Assert.True(bullet);
			Engine.Run(0.12f);
			Assert.False(bullet);
		}
		con.type = 0;
		// With isparticles set, the bullet's end deactivates it instead of destroying it, and once
		// reactivated it stays active through the next 0.5 s.
		con.isparticles = true;
		GameObject particle = shot(ai.tank_zidan, new Vector3(-10, 50, 0), Vector3.zero);
		Engine.Run(1.1f);
		Assert.True(particle);
		Assert.False(particle.active);
		particle.active = true;
		Engine.Run(0.5f);
		Assert.True(particle.active);
	}

	//what each of a few shells of the player takes off a tank at full health
	int[] hits (ai_hp life){
		int[] lost = new int[8];
		for(int i = 0; i < lost.Length; i++)
		{
			// tank_hp_last is set back to tank_hp before each shell, so the difference read after
			// 0.5 s is what one shell took off.
			life.tank_hp_last = life.tank_hp;
			game.fire(game.player_paodan, life.gameObject);
			Engine.Run(0.5f);
			lost[i] = life.tank_hp - life.tank_hp_last;
		}
		return lost;
	}

	[Fact]
	public void player_shell_hurts_tanks_by_the_attack_bonus (){
		tank_ai ai = tank(2, new Vector3(10, 0, 20));
		// Speed 0 keeps the tank in place; the mark at (-10, -1, 20), below the ground's top,
		// sends the first shell into the ground, and is then lifted to y 1000 so the second flies
		// off into the sky.
		ai.tank_speed = 0;
		ai_hp life = (ai_hp)ai.GetComponent("ai_hp");
		Engine.Run(0.1f);
		GameObject mark = new GameObject("mark");
		mark.transform.position = new Vector3(-10, -1, 20);
		GameObject ground = game.fire(game.player_paodan, mark);
		mark.transform.position = new Vector3(0, 1000, 0);
		GameObject unhit = game.fire(game.player_paodan, mark);
		Engine.Run(0.6f);
		Assert.False(ground);
		Assert.Single(Object.FindObjectsOfType(typeof(doom_con)));	//its smoke
		Engine.Run(0.8f);
		Assert.True(unhit);
		Engine.Run(0.2f);
		Assert.False(unhit);

		Assert.All(hits(life), lost => Assert.InRange(lost, 40, 60));
		PlayerPrefs.SetInt("tnd_attack", 1);
		Assert.All(hits(life), lost => Assert.InRange(lost, 60, 90));
	}

	[Fact]
	public void missile_follows_its_target_and_expires (){
		tank_ai ai = tank(0, new Vector3(25, 0, 25));
		ai_hp life = (ai_hp)ai.GetComponent("ai_hp");
		Engine.Run(0.1f);
		GameObject sky = new GameObject("sky");
		sky.transform.position = new Vector3(0, 1000, 0);
		GameObject missile = game.fire(game.player_daodan, sky);
		((daodan_con)missile.GetComponent("daodan_con")).target = ai.gameObject;	//turns after the tank
		Engine.Run(3);
		Assert.False(missile);
		Assert.Equal(life.tank_hp - 50, life.tank_hp_last);

		GameObject lost = game.fire(game.player_daodan, sky);
		// A missile that reaches nothing is alive at 7.9 s and gone by 8.1 s; the last one is
		// removed within two frames once the player's health is 0.
		Engine.Run(7.9f);
		Assert.True(lost);
		Engine.Run(0.2f);
		Assert.False(lost);
		GameObject last = game.fire(game.player_daodan, sky);
		Engine.Run(0.1f);
		player_hp.player_hp_static = 0;
		Engine.Run(0.04f);
		Assert.False(last);
	}

	[Fact]
	public void dying_tank_counts_drops_an_item_and_heals_by_the_bonus (){
		//armor, heal bonus, drop chance, health before, health after
		var cases = new (int armor, int heal, float gailv, int before, int after)[] {
			(0, 0, 0, 50, 50), (0, 1, 2, 50, 52), (0, 1, 0, 99, 100), (1, 1, 2, 148, 150), (1, 0, 0, 149, 150) };
		// Drops stay in the scene from case to case, so the count adds up. In (0, 1, 2, 50, 52) a
		// chance of 2 always drops an item and the bonus heals 50 to 52; (0, 1, 0, 99, 100) stops
		// at 100 and (1, 1, 2, 148, 150) at the armored 150.
		int items = 0;
		foreach(var c in cases)
		{
			PlayerPrefs.SetInt("tnd_armor", c.armor);
			PlayerPrefs.SetInt("tnd_killtohp", c.heal);
			tank_ai ai = tank(0, new Vector3(20, 0, 60));
			ai_hp life = (ai_hp)ai.GetComponent("ai_hp");
			life.gailv = c.gailv;
			Engine.Run(0.1f);
			player_hp.player_hp_static = c.before;
			GameObject root = ai.transform.parent.gameObject;
			life.tank_hp_last = 0;
			Engine.Run(0.04f);
			Assert.False(root);
			Assert.Equal(c.after, player_hp.player_hp_static);
			items += c.gailv > 0 ? 1 : 0;
			GameObject[] dropped = GameObject.FindGameObjectsWithTag("item");
			Assert.Equal(items, dropped.Length);
			Assert.All(dropped, item => Assert.Equal(0, item.transform.position.y));
		}
		Assert.Equal(5, reborn_con.killed);
		Assert.Equal(50, reborn_con.score);
	}

	[Fact]
	public void spawner_clears_the_count_and_spawns_by_kills_up_to_the_cap (){
		reborn_con.killed = 7;
		reborn_con.score = 70;
		Engine.Run(0.02f);
		Assert.Equal(0, reborn_con.killed + reborn_con.score);
		Assert.All(game.tanks, template => Assert.False(template.active));
		// Tanks then appear over time: one by 1.02 s, two by 2.72 s and five by 14.72 s, each a
		// type 0 whose root stands at y 3 within 2.1 of a spawn point on x and z.
		Engine.Run(1);
		Assert.Single(GameObject.FindGameObjectsWithTag("ai_tank"));
		Engine.Run(1.7f);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("ai_tank").Length);
		Engine.Run(12);
		GameObject[] bodies = GameObject.FindGameObjectsWithTag("ai_tank");
		Assert.Equal(5, bodies.Length);	//the cap up to 10 kills
		foreach(GameObject body in bodies)
		{
			Assert.Equal(0, ((tank_ai)body.GetComponent("tank_ai")).weapon);
			Vector3 root = body.transform.parent.position;
			Assert.Equal(3, root.y);
			Assert.Contains(game.reborn.reborn_pos, pos => System.Math.Abs(pos.transform.position.x - root.x) <= 2.1f && System.Math.Abs(pos.transform.position.z - root.z) <= 2.1f);
		}
		reborn_con.killed = 161;
		Engine.Run(2);
		bodies = GameObject.FindGameObjectsWithTag("ai_tank");
		Assert.Equal(6, bodies.Length);
		Assert.Equal(3, ((tank_ai)bodies[5].GetComponent("tank_ai")).weapon);
	}

	[Fact]
	public void spawn_cap_follows_kills (){
		// Paired by index: 10 kills allow 5 tanks, 30 allow 8, 60 allow 12, 100 and 120 both allow
		// 17, and 151 allow 24.
		int[] kills = { 10, 30, 60, 100, 120, 151 }, caps = { 5, 8, 12, 17, 17, 24 };
		for(int i = 0; i < kills.Length; i++)
		{
			reborn_con.killed = kills[i];
			game.reborn.find_all_tank();
			Assert.Equal(caps[i], game.reborn.maximum_tank);
		}
	}

	[Fact]
	public void spawn_points_show_icons (){
		Engine.Run(0.02f);
		Assert.Equal(game.reborn.reborn_pos.Length, Gizmos.icons.Count);
		for(int i = 0; i < Gizmos.icons.Count; i++)
			Assert.Equal((game.reborn.reborn_pos[i].transform.position, "smork.tga"), Gizmos.icons[i]);
	}

	[Fact]
	public void effects_remove_themselves (){
		Engine.Run(0.02f);
		// The missile's smoke template is cloned and activated; it must still exist at 0.96 s and
		// be gone by 1.06 s.
		GameObject template = ((daodan_con)game.player_daodan.GetComponent("daodan_con")).daodan_smork;
		GameObject smork = Object.Instantiate(template, Vector3.zero, template.transform.rotation) as GameObject;
		smork.SetActiveRecursively(true);
		Engine.Run(0.96f);
		Assert.True(smork);
		Engine.Run(0.1f);
		Assert.False(smork);
	}

	[Fact]
	public void player_starts_with_full_health (){
		Engine.Run(0.02f);
		Assert.Equal(100, player_hp.player_hp_static);
		PlayerPrefs.SetInt("tnd_armor", 1);
		// A new arena resets the engine, so the player's Awake runs again in the next frame and
		// reads the armor setting.
		game = new arena();
		Engine.Run(0.02f);
		Assert.Equal(150, player_hp.player_hp_static);
	}
}
