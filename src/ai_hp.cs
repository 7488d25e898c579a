/*
 * Handles an enemy tank's death: Update polls tank_hp_last every frame, and once it is zero or
 * below it may heal the player, adds to the static kill and score counters in reborn_con, may drop
 * a pickup, and destroys the tank's parent object. Other scripts deal damage by lowering
 * tank_hp_last directly.
 */
using UnityEngine;

[System.Serializable]
public class ai_hp : MonoBehaviour {
	
	public int tank_hp;			//血量	
	public int tank_score;
	public int tank_hp_last;	//当前血量
		
	public GameObject texani_obj;
	public GameObject texani_obj2;
	
	//生成道具相关start
	public GameObject[] item_all;
	public GameObject item;
	
	public float gailv;			//生成道具的几率
	//生成道具相关end
	
	public virtual void  Awake (){
		// Current health starts at the full value set on the component.
		tank_hp_last = tank_hp;
	}
	public virtual void Update (){
		if(tank_hp_last <= 0)
		{//如果血量小于0则死亡
			if(texani_obj)
				Object.Destroy(texani_obj.renderer.material); //死亡消除贴图
				if(texani_obj2) Object.Destroy(texani_obj2.renderer.material);
			
			if(PlayerPrefs.GetInt("tnd_armor") == 1)//当多了层fangyu加成
			{
				// With armor the cap is 150: below 149 a kill may add 2 (148 becomes 150); at 149
				// or more health is set to 150 whether or not the kill-to-hp flag is on.
				if(player_hp.player_hp_static < 149)
				{
					if(PlayerPrefs.GetInt("tnd_killtohp") == 1)//如果有吸血加成，则回复2点血量
						player_hp.player_hp_static += 2;
				}
				else
					player_hp.player_hp_static = 150;
			}
			else
			{//没加成时候最大值100
				if(player_hp.player_hp_static < 99)
				{
					if(PlayerPrefs.GetInt("tnd_killtohp") == 1)//如果有吸血加成，则回复2点血量
						player_hp.player_hp_static += 2;
				}
				else
					player_hp.player_hp_static = 100;
			}
			
			reborn_con.killed ++;	//记录杀死的数量
			reborn_con.score += tank_score;	//记录分数
			
			//TANK死亡后按几率随机生成一样道具
			if(Random.value < gailv)
			{
				int item_id;
				
				// Each test draws a fresh random value, so the odds are about 3% for item 0,
				// 0.97×0.2≈19% for item 1 and 78% for item 2.
				if(Random.value >= 0.97f)//约3%几率道具ID为0
				{
					item_id = 0;
				}
				else if(Random.value >= 0.8f)//其余情况中20%几率道具ID为1
				{
					item_id = 1;
				}
				else//否则道具ID为2
				{
					item_id = 2;
				}
				
				item = Object.Instantiate(item_all[item_id], transform.position, item_all[item_id].transform.rotation) as GameObject;
				
				//生成的道具Y轴统一为0，Z轴缩放随机变化
				Vector3 item_pos;
				item_pos = item.transform.position;
				item_pos.y = 0;
				item.transform.position = item_pos;
				Vector3 item_scale;
				item_scale = item.transform.localScale;
				item_scale.z += Random.Range(-0.1f, 0.1f);
				item.transform.localScale = item_scale;
				item.active = true;
			}
			Object.Destroy(transform.parent.gameObject);//销毁TANK
		}
	}	//END UPDATE
	
}
