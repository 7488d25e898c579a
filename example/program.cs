using UnityEngine;

/// <summary>
/// The start: plays the engine's host part. Stored settings come as name=value arguments, the arena
/// is built, and the frame loop runs about a minute of game time, the player firing every two seconds.
/// </summary>
static class program {

	static void Main (string[] args){
		foreach(string arg in args)
		{
			string[] pair = arg.Split('=');
			PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
		}
		arena game = new arena();
		Engine.Run(Time.deltaTime);
		foreach(var icon in Gizmos.icons)
			System.Console.WriteLine("icon " + icon.name + " at " + icon.center);

		int s;
		for(s = 1; s <= 60; s++)
		{
			GameObject target = nearest(game.player);
			if(target && s % 2 == 0)
				game.fire(s % 4 == 0 ? game.player_paodan : game.player_daodan, target);
			Engine.Run(1);
			System.Console.WriteLine(string.Format("{0,3}s  tanks {1,2}  hp {2,3}  kills {3,2}  score {4,4}  items {5}", s, game.reborn.tank_num,
				player_hp.player_hp_static, reborn_con.killed, reborn_con.score, GameObject.FindGameObjectsWithTag("item").Length));
		}
	}

	//离玩家最近的TANK
	static GameObject nearest (GameObject player){
		GameObject best = null;
		foreach(GameObject tank in GameObject.FindGameObjectsWithTag("ai_tank"))
			if(!best || Vector3.Distance(tank.transform.position, player.transform.position) < Vector3.Distance(best.transform.position, player.transform.position))
				best = tank;
		return best;
	}
}
