using UnityEngine;

/// <summary>
/// The player's health, lowered by enemy shells and bullets and raised by the kill bonus in ai_hp.
/// </summary>
[System.Serializable]
public class player_hp : MonoBehaviour {

	public static int player_hp_static;	//玩家血量

	//玩家载入时满血，有护甲加成时上限150
	public virtual void Awake (){
		if(PlayerPrefs.GetInt("tnd_armor") == 1)
			player_hp_static = 150;
		else
			player_hp_static = 100;
	}
}
