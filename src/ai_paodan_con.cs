/*
 * Enemy shell that removes itself after 1.5 seconds or on touching the ground or the player,
 * playing its smoke, debris and sound at the impact point and, for the player, subtracting damage
 * from the shared player health.
 */
using UnityEngine;

[System.Serializable]
public class ai_paodan_con : MonoBehaviour {

	public int damage;			//攻击单位的伤害
	public GameObject paodan_smork;	//炮弹爆炸时的烟雾特效
	public GameObject paodan_suikuai;	//炮弹爆炸时的碎块
	public float lefttime;	//自销毁时间
	
	//初始化变量
	public virtual void  Start (){
		lefttime = 1.5f;	//存在时间初始化
	}

	public virtual void Update (){
		if(lefttime > 0)
			lefttime -= Time.deltaTime;	//倒计时存在
		else
			Object.Destroy(gameObject);	//否则删除
	}

	public virtual void  OnTriggerEnter ( Collider other   ){
		if(other.CompareTag("ground") || other.CompareTag("Player"))
		{//炮弹碰到地面爆炸生产烟雾和碎块特效
			if(paodan_smork && paodan_suikuai)
			{
				// Effects play only when both effect objects are assigned; the damage below
				// applies either way.
				paodan_smork.transform.position = transform.position;
				paodan_smork.SetActiveRecursively(true);
				paodan_suikuai.particleEmitter.Emit();
				paodan_smork.particleEmitter.Emit();
				
				paodan_smork.audio.Play();
			}
			
			if(other.CompareTag("Player")) //碰到玩家，其血量减少damage数值
				player_hp.player_hp_static -= damage;
			
			Object.Destroy(gameObject);
		}
	}
}
