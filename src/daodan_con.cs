/*
 * Homing missile that accelerates, turns toward its target and removes itself after 8 seconds or
 * once player health is zero or below. Hitting the ground or an enemy tank spawns smoke; tanks
 * also lose 50 health and are pushed upward when sitting low.
 */
using UnityEngine;

[System.Serializable]
public class daodan_con : MonoBehaviour {
	
	public GameObject daodan_smork;		//导弹到达目标烟雾
	public GameObject daodan_bomb;		//导弹爆炸
	public GameObject target;
	public float speed;
	public float left_time;
	public Vector3  daodan_dir;
	public float random_zhi;
	
	public virtual void  Start (){
		speed = 20;
		left_time = 8;
		random_zhi = Random.value;
	}
	public virtual void Update (){
		// With random_zhi in 0–1 the speed grows by 20 to 26 units per second each second; for 0.5
		// it is 20×1.15=23.
		speed += Time.deltaTime * 20 * (1.3f - random_zhi * 0.3f);
		if(target)
		{
			daodan_dir = target.transform.position + Vector3.up - transform.position;
			// Aims one unit above the target's origin; the forward vector moves at most
			// 4×deltaTime per frame, so turning is gradual.
			transform.forward = Vector3.MoveTowards(transform.forward, daodan_dir, Time.deltaTime * 4);
		}
		transform.Translate(transform.forward * speed * Time.deltaTime ,Space.World);
		
		if(left_time > 0 && player_hp.player_hp_static > 0)
			left_time -= Time.deltaTime;
		else
			do_death();
	}
	
	public virtual void  do_death (){
		Destroy(gameObject);
	}
	
	public virtual void  OnTriggerEnter ( Collider other   ){
		
		GameObject new_smork;
		
		if(other.CompareTag("ground"))
		{
			new_smork = Object.Instantiate(daodan_smork,transform.position, daodan_smork.transform.rotation) as GameObject;
			new_smork.SetActiveRecursively(true);
			Destroy(gameObject);
		}
		
		if(other.CompareTag("ai_tank"))
		{
			new_smork = Object.Instantiate(daodan_smork,transform.position, daodan_smork.transform.rotation) as GameObject;
			new_smork.SetActiveRecursively(true);
			
			Destroy(gameObject);
			
			// Destroy takes effect at the end of the frame, so the lines after it still run.
			if(other.transform.position.y < 0.3f)
				other.gameObject.rigidbody.AddForceAtPosition(Vector3.up * 100,transform.position);
			ai_hp ai_hp;
			ai_hp = (ai_hp)other.GetComponent("ai_hp");
			ai_hp.tank_hp_last -= 50;
		}
	}
}
