/*
 * Keeps the field stocked with enemy tanks. Each second find_all_tank counts live objects tagged
 * ai_tank and sets need_reborn from a cap that rises with the static kill count; Update and the
 * reborn coroutine then spawn tanks one by one at random spawn points. killed and score are reset
 * in Start and increased by ai_hp whenever a tank dies.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class reborn_con : MonoBehaviour {

	public GameObject[] reborn_pos;	//设置生成位置
	public int last_id;
	[System.NonSerialized]
	public static int killed;			//杀死敌人纪录
	[System.NonSerialized]
	public static int  score;			//用来计算的分数
	public int next_tank_type;		//下一个要生成TANK的类型
	
	public GameObject[]	tank_all;	//总共几种TANK预制相对应的ID
	public int need_reborn;			//需要生成的数量
	
	public bool ready_to_born;		//计时状态
	public GameObject new_tank;		//新生成的TANK
	public int tank_num;				//检测TANK数量
	public int maximum_tank;		//召唤TANK的最大值，会随着游戏难度变化
	public Vector3  best_pos;			//生成最佳位置
	
	//查找所有召唤的敌人TANK数量
	public virtual void  find_all_tank (){
		GameObject[] tank_list;	//存储召唤的TANK
		tank_list = GameObject.FindGameObjectsWithTag("ai_tank");
		tank_num = tank_list.Length;
		
		// Example: with 20 kills the cap is 8, so 5 live tanks give need_reborn 3.
		if(killed <= 10)
			maximum_tank = 5;
		else if(killed <= 30)
			maximum_tank = 8;
		else if(killed <= 60)
			maximum_tank = 12;
		else if(killed <= 100)
			maximum_tank = 17;
		else if(killed > 150)
			maximum_tank = 24;
		
		// need_reborn is recomputed only while below the cap, and each count overwrites whatever
		// reborn had decremented.
		if(tank_num < maximum_tank)			//如果小于最大召唤值，则计算新召唤值
			need_reborn = maximum_tank - tank_num;
	}

	//初始化生成位置
	public virtual void  Start (){
		
		
		best_pos = new Vector3(167, 0, -35);	//初始化最佳位置
		
		killed = 0;
		score = 0;
		
		find_best();
		
		int i;
		// Templates are hidden here and each clone is activated in reborn; hidden templates are
		// also left out of find_all_tank's count, since FindGameObjectsWithTag returns only active
		// objects.
		for(i = 0;i<tank_all.Length;i++)	//隐藏所有TANK预制
		{
			tank_all[i].SetActiveRecursively(false);
		}
		
		ready_to_born = true;
	}
	
	//时刻 值跟现在状态，即根据现有状态决定下一步
	public virtual void  Update (){
		// ready_to_born gates one coroutine at a time, giving one spawn per 1.7 seconds while
		// need_reborn is above zero.
		if(need_reborn > 0 && ready_to_born == true)//如果还有预定数量哦
		{
			StartCoroutine(reborn());				//生成一个
			ready_to_born = false;
		}
	}
	
	//根据玩家杀敌数量来决定下一个TANK类型
	public virtual IEnumerator  reborn (){
		
		// The integer Random.Range excludes its upper bound, so Range(0, 3) yields types 0–2 and
		// type 3 first appears above 40 kills; at 50 kills its odds are 0.3×¼=7.5%.
		if(killed <= 10)
		{
			next_tank_type = 0;
		}
		else if(killed <= 25)
			next_tank_type = Random.Range(0, 2);
		else if(killed <= 40)
			next_tank_type = Random.Range(0, 3);
		else if(killed <= 55)
		{
			if(Random.value > 0.7f)
				next_tank_type = Random.Range(0, 4);
			else
				next_tank_type = Random.Range(0, 3);
		}
		else if(killed <= 65)
		{
			if(Random.value > 0.4f)
				next_tank_type = Random.Range(0, 4);
			else
				next_tank_type = Random.Range(0, 3);
		}
		else if(killed <= 90)
		{
			if(Random.value > 0.2f)
				next_tank_type = Random.Range(0, 4);
			else
				next_tank_type = Random.Range(0, 3);
		}
		else if(killed <= 110)
			next_tank_type = Random.Range(0, 4);
		else if(killed <= 130)
		{
			if(Random.value > 0.7f)
				next_tank_type = 3;
			else
				next_tank_type = Random.Range(1, 4);
		}
		else if(killed <= 160)
		{
			if(Random.value > 0.4f)
				next_tank_type = 3;
			else
				next_tank_type = Random.Range(2, 4);
		}
		else if(killed > 160)
			next_tank_type = 3;
		
		find_best();	//找到生成点
		// Spawns 3 units above the chosen point with up to 2.1 units of random horizontal offset
		// on each axis.
		new_tank = Object.Instantiate(tank_all[next_tank_type], best_pos +  new Vector3(Random.Range(-2.1f, 2.1f), 3, Random.Range(-2.1f, 2.1f)), tank_all[next_tank_type].transform.rotation) as GameObject;
				
		new_tank.SetActiveRecursively(true);
		need_reborn --;
		yield return new WaitForSeconds(1.7f);
		ready_to_born = true;
	}
			
	//在一组候选生成位置中随机选取TANK生成位置
	public virtual void  find_best (){
		bool have_find = false;
		if(have_find == false)
		{
			// Each call picks one candidate uniformly at random and stores its position in
			// best_pos.
			int random_num = Random.Range(0, reborn_pos.Length); //随机选取一个候选位置
			Vector3 be_find = reborn_pos[random_num].transform.position - Camera.main.transform.position; //计算方向向量：待选位置减去玩家相机位置
			
			be_find.y = 0;
			be_find = be_find.normalized;
			Vector3 player_face = Camera.main.transform.forward; //计算玩家视野
			player_face.y = 0;
			float zhi = Vector3.Dot(player_face, be_find);//计算两个向量之间的点积
			best_pos = reborn_pos[random_num].transform.position;
			
			have_find = true;
		}
		
	
	}
	
	public virtual void  OnDrawGizmos (){
		int i;
		for(i = 0;i < reborn_pos.Length; i++)
		{
			Gizmos.DrawIcon (reborn_pos[i].transform.position, "smork.tga");
		}
	}
	
	//每一秒检测一次
	public virtual void Awake (){
		// Starts counting immediately and repeats once per second for the object's lifetime.
		InvokeRepeating("find_all_tank", 0, 1);
	}
}
