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
		game.reborn.gameObject.active = false;
		foreach(GameObject template in game.tanks)
			template.SetActiveRecursively(false);
		(Object.Instantiate(game.tanks[type], at, Quaternion.identity) as GameObject).SetActiveRecursively(true);
		return (tank_ai)GameObject.FindWithTag("ai_tank").GetComponent("tank_ai");
	}

	//a clone of a shell or bullet template, flying
	static GameObject shot (GameObject template, Vector3 at, Vector3 velocity){
		GameObject new_shot = Object.Instantiate(template, at, Quaternion.identity) as GameObject;
		new_shot.active = true;
		new_shot.rigidbody.velocity = velocity;
		return new_shot;
	}

	[Fact]
	public void enemy_shell_hurts_the_player_and_goes (){
		tank_ai ai = tank(0, new Vector3(60, 0, 60));	//out of range
		Engine.Run(0.1f);
		int damage = ((ai_paodan_con)ai.paodan.GetComponent("ai_paodan_con")).damage;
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
}
