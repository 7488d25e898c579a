/*
 * Player shell lasting 1.5 seconds that spawns smoke on hitting the ground or an enemy tank; tank
 * hits also deal randomized damage through the tank's ai_hp, with a higher base when the attack
 * upgrade flag is set.
 */
using UnityEngine;

[System.Serializable]
public class paodan_con : MonoBehaviour {

	public GameObject paodan_smork;
	public  float  lefttime;
	public int damage;
	
	public virtual void  Start (){
		if(PlayerPrefs.GetInt("tnd_attack") == 1)//算是配置加成额外处理
			damage = 60;
		else
			damage = 40;
		lefttime = 1.5f;
	}

	public virtual void Update (){
		if(lefttime > 0)
			lefttime -= Time.deltaTime;
		else
			Destroy(gameObject);
	}
	
	public virtual void  OnTriggerEnter ( Collider other   ){
		GameObject new_smork;
		
		if(other.CompareTag("ground"))
		{
			new_smork = Instantiate(paodan_smork,transform.position, paodan_smork.transform.rotation) as GameObject;
			new_smork.SetActiveRecursively(true);
			Destroy(gameObject);
		}
		
		if(other.CompareTag("ai_tank"))
		{
			new_smork = Instantiate(paodan_smork,transform.position, paodan_smork.transform.rotation) as GameObject;
			new_smork.SetActiveRecursively(true);
			
			if(other.transform.position.y < 0.3f)
				other.gameObject.rigidbody.AddForceAtPosition(Vector3.up * 100,transform.position);
			Destroy(gameObject);
			ai_hp ai_hp;
			ai_hp = (ai_hp)other.GetComponent("ai_hp");
			// Damage is drawn from damage to 1.5×damage, so 40 gives 40–60; the cast truncates the
			// result, e.g. 100−47.3=52.7 becomes 52.
			ai_hp.tank_hp_last = (int)(ai_hp.tank_hp_last - Random.Range(damage, damage + damage * 0.5f)); //伤害随机浮动
		}
	}
}
