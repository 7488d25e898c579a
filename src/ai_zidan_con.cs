/*
 * Enemy bullet whose lifetime depends on its type, and which is deactivated or destroyed when that
 * time runs out. On hitting the ground or the player it places its smoke at ground level and
 * removes the zidan object; player hits also subtract damage from the shared player health.
 */
using UnityEngine;

[System.Serializable]
public class ai_zidan_con : MonoBehaviour {
	
	public int damage;
	public float left_time;
	public GameObject zidan_smork;
	public GameObject zidan;
	public GameObject zidan_spark;
	public bool isparticles;
	public int type;
	
	/// <summary>
	/// OnEnable runs each time the object is activated, so a particle-type bullet that was only
	/// deactivated gets a fresh lifetime when re-enabled; types other than 0–2 keep the lifetime
	/// set in the inspector.
	/// </summary>
	public virtual void  OnEnable (){//分类子弹存在时间
		if(type == 0){
			left_time = 1;
		}	
		else if(type == 1){
			left_time = 0.5f;
		}else if(type == 2){
			left_time = 0.3f;
		}
	}
	
	public virtual void Update (){
		
		if(left_time > 0)
		{
			left_time -= Time.deltaTime;
		}
		else
		{
			if(isparticles){//如果是粒子型，则只是将其设为非可见
				gameObject.SetActiveRecursively(false);
			}else{
				Object.Destroy(gameObject);
			}
		}
	}

	public virtual void  OnTriggerEnter ( Collider other   ){
		if(other.CompareTag("ground"))
		{
			if(zidan_smork)
			{
				zidan_smork.transform.position = transform.position;
				Vector3 smork_pos;
				smork_pos = zidan_smork.transform.position;
				// Setting y to 0 puts the smoke on the ground below the hit point.
				smork_pos.y = 0;
				zidan_smork.transform.position = smork_pos;
				zidan_smork.SetActiveRecursively(true);
			}
			Object.Destroy(zidan); //普通子弹击中地面自销毁
		}
		
		if(other.CompareTag("Player"))
		{
			if(zidan_smork && zidan_spark)
			{
				zidan_smork.transform.position = transform.position;
				Vector3 smork_pos;
				smork_pos = zidan_smork.transform.position;
				smork_pos.y = 0;
				zidan_smork.transform.position = smork_pos;
				zidan_smork.SetActiveRecursively(true);
				
				zidan_spark.transform.position = transform.position;
				zidan_spark.SetActiveRecursively(true);
			}
			player_hp.player_hp_static -= damage;
			Object.Destroy(zidan);
		}
	}
}
