/*
 * Drives an enemy tank's movement, turret and weapons. Awake schedules ai, which picks an action
 * from the distance to the player, and fire_ai, which picks an attack by weapon type; Update
 * applies the action each frame, aims the turret, recovers barrel recoil, rights the hull and runs
 * the machine gun while jiqiang_chixu is positive. Shells and bullets are inactive child templates
 * that are cloned, detached and activated when fired. The boss weapon hides the tank and later
 * lowers its health through ai_hp on the same object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class tank_ai : MonoBehaviour {
	
	public float dir_y;
	public int weapon;	//武器状态//武器类型：0是大炮+机枪，1是普通机枪；2是小型火炮+机枪，3是大型火炮
	public float tank_speed;	//TANK速度
	public float shecheng;	//TANK射程，TANK火炮能打到玩家时可以进入火炮攻击

	//TANK行为参数
	public float ai_time ; //跑动时间与改变方向持续时间//改变TANK行为的持续时间	
	public float fire_time;	//检测TANK是否发射火炮，检测周期
	public float paotai_speed;	//炮台转动速度
	public GameObject tank_body;	//TANK机身
	public GameObject tank_paotai;	//TANK炮台
	public GameObject paotai_body;	//TANK炮身
	public GameObject paodan;		//TANK炮弹
	public GameObject tank_fire;	//火炮的火焰效果
	public GameObject tank_fire_smork;
	public GameObject[] wheels;		//TANK车轮
	public GameObject player;		//玩家
	public float dis;				//角色和玩家之间的距离
	public int action;			//随机确定TANK行为
	public float random_zhi;	//随机选择TANK当前行为，细分TANK中的某个行为
	public Vector3 tank_dir;	//TANK机身朝向向量
	public float move_speed;	//TANK移动速度
	public Vector3 to_player_dir; //计算出的玩家方向向量
	public GameObject tank_jiqiang;	//TANK机枪--玩家可见物体
	public GameObject tank_zidan;	//TANK机枪子弹
	public GameObject jiqiang_fire;	//发射时的火焰效果--玩家可见
	public float zidan_next;		//子弹间隔时间
	/// <summary>
	/// Seconds of machine-gun fire left; Start sets 3, so weapon 1 and 2 tanks fire for their first
	/// three seconds.
	/// </summary>
	public float jiqiang_chixu;		//机枪持续时间
	public GameObject paodan_smork;	//大炮发射时的效果--火焰和烟雾--玩家可见
	public GameObject zidan_smork;	//枪的开火时生成烟雾--玩家可见
	public GameObject zidan_spark;	//枪的开火时火花
	public GameObject tank_bigboom;	//超级大炮
	public GameObject tank_bigboom_suikuai;	//超级大炮碎块
	
	public GameObject tank_body_render;	//身体形象--模型的材质
	public GameObject shadow;		   	//阴影

	public virtual void Start (){
		if(paodan)	paodan.active = false;	//初始化
		if(tank_fire)	tank_fire.SetActiveRecursively(false);
		if(tank_zidan)	tank_zidan.active = false;
		if(paodan_smork) paodan_smork.SetActiveRecursively(false);
		if(zidan_smork) zidan_smork.SetActiveRecursively(false);
		if(zidan_spark) zidan_spark.SetActiveRecursively(false);
		if(tank_bigboom) tank_bigboom.SetActiveRecursively(false);
		player = GameObject.FindWithTag("Player");
		
		tank_dir = tank_body.transform.forward;	//初始化TANK机身方向向量
		
		jiqiang_chixu = 3;
		
		action = 1;	//初始化行为
	}
	
	//TANK行为选择
	public virtual void ai (){
		
		dis = Vector3.Distance(tank_body.transform.position ,player.transform.position);//计算TANK机身和玩家位置之间的距离
		if(dis > shecheng)
		{//TANK和玩家距离大于射程值，则设置TANK朝玩家前进
			action = 2;
		}
		else 
		{//只有玩家位置在TANK射程范围内
			if(dis > 10)
			{//随机选择三种行为之一
				// In range but farther than 10 units: roughly 30% stop, 40% arc and 30% approach.
				random_zhi = Random.value;	//Random.value返回0.0-1.0之间的随机值
				if(random_zhi > 0.7f)
					action = 0;	//0表示 TANK减速停下
				else if(random_zhi > 0.3f)
					action = 1;	//1表示弧转
				else if(random_zhi > 0)
					action = 2;	//2表示朝玩家前进
			}
			else if(dis > 0)//代表TANK离玩家很近
			{	
				//随机选择两种行为
				random_zhi = Random.value;
				if(random_zhi > 0.7f)
					action = 0;
				else if(random_zhi > 0)
					action = 1;
			}
		}
		
		// Above 0.5 the arc in Update increases yaw, otherwise it decreases it.
		random_zhi = Random.value;	//再更新一次随机值，用于决定弧转方向
	}	//END AI
	
	//TANK开火代码
	public virtual void fire_ai (){
		
		dis = Vector3.Distance(tank_body.transform.position ,player.transform.position);
		
		if(dis < shecheng)		//如果玩家在TANK射程内
		{
			if(weapon == 0)
				do_fire();
			
			if(weapon == 1)
				jiqiang_chixu = 1;//机枪
			
			if(weapon == 2)		//50%几率机枪，50%几率大炮
			{
				if(Random.value > 0.5f)
					jiqiang_chixu = 2;
				else
					do_fire();
			}
			
			if(weapon == 3)		//60%几率触发
			{
				if(Random.value > 0.4f)
					StartCoroutine(bigboom());	//BOSS级终极武器，超级大炮
			}
		}
	}	//END FIRE_AI

	//默认模式
	public virtual void Update (){
		dir_y = tank_body.transform.forward.y;
		to_player_dir = player.transform.position - tank_body.transform.position;
		
		//设置TANK行为代码，主要通过ACTION判断方向来控制
		if(action == 0)	//TANK行为
		{//如果行为是0，TANK减速停下
			// Lerp by deltaTime closes a fraction of the gap each frame, so speed decays smoothly
			// instead of dropping at once.
			move_speed = Mathf.Lerp(move_speed, 0 ,Time.deltaTime);
			this.tank_move();
		}
		else if(action == 1)
		{//TANK沿圆弧行驶
			move_speed = Mathf.Lerp(move_speed, tank_speed, Time.deltaTime);
			if(random_zhi > 0.5f)
			{
				Vector3 angles;
				angles = tank_body.transform.eulerAngles;
				// Yaw rate is 6×move_speed degrees per second, e.g. 30°/s at speed 5, so a slower
				// tank turns more slowly.
				angles.y += Time.deltaTime * 6 * move_speed;
				tank_body.transform.eulerAngles = angles;
			}
			else
			{
				Vector3 angles;
				angles = tank_body.transform.eulerAngles;
				angles.y -= Time.deltaTime * 6 * move_speed;
				tank_body.transform.eulerAngles = angles;
			}
			this.tank_move();
		}
		else if(action == 2)
		{//行为是2时朝玩家方向前进
			move_speed = Mathf.Lerp(move_speed, tank_speed, Time.deltaTime);
			tank_dir = to_player_dir;
			// The step is a fixed 0.05 per frame, so turning speed follows the frame rate.
			tank_body.transform.forward = Vector3.MoveTowards(tank_body.transform.forward, tank_dir, 0.05f);//FORWARD属性设置了项目的逻辑Z轴方向
			this.tank_move();
		}
		
		//TANK炮台处理代码
		if(tank_paotai)
		{
			//炮台转向玩家
			tank_paotai.transform.forward = Vector3.MoveTowards(tank_paotai.transform.forward, to_player_dir, paotai_speed);
			
			//炮台保持水平
			Vector3 level_dir;
			// Zeroing y after aiming keeps the turret horizontal even when the player is above or
			// below it.
			level_dir = tank_paotai.transform.forward;
			level_dir.y = 0;
			tank_paotai.transform.forward = level_dir;
			
			//炮身后座复位
			if(paotai_body.transform.localPosition.z < 0)
			{//炮身后退时逐渐复位
				Vector3 barrel_pos;
				barrel_pos = paotai_body.transform.localPosition;
				// do_fire sets the barrel to −0.2, so at 2 units per second it returns in 0.1 s;
				// the else branch clamps any overshoot to 0.
				barrel_pos.z += Time.deltaTime * 2;
				paotai_body.transform.localPosition = barrel_pos;
			}
			else
			{//否则取最大值
				Vector3 barrel_pos;
				barrel_pos = paotai_body.transform.localPosition;
				barrel_pos.z = 0;
				paotai_body.transform.localPosition = barrel_pos;
			}
		}
		
		//身体平衡代码:不让TANK身体翻转
		if((tank_body.transform.eulerAngles.x > 80 && tank_body.transform.eulerAngles.x < 180) ||
			(tank_body.transform.eulerAngles.x > 180 && tank_body.transform.eulerAngles.x < 280) ||
			(tank_body.transform.eulerAngles.z > 80 && tank_body.transform.eulerAngles.z < 180) ||
			(tank_body.transform.eulerAngles.z > 180 && tank_body.transform.eulerAngles.z < 280))//在TANK绕车体向量旋转超过某个角度时
		{
			// Pitch or roll between 80° and 280° (other than exactly 180) counts as tipped over;
			// assigning a flat forward rebuilds the rotation with world up, which removes pitch
			// and roll.
			Vector3 level_dir;
			level_dir = tank_body.transform.forward;
			level_dir.y = 0;
			tank_body.transform.forward = level_dir;
		}
		
		if(this.weapon == 1 || this.weapon == 2)//根据子弹发射频率的变化来控制
		{//间歇开火
			if(jiqiang_chixu > 0)
			{
				this.do_jiqiang();
				jiqiang_chixu -= Time.deltaTime;
				// zidan_next only counts down during a burst; with it at 0 when a 1-second burst
				// begins, bullets leave at about 0, 0.4 and 0.8 s.
				zidan_next -= Time.deltaTime;
			}
			else
			{
				// Called every frame outside a burst, but it acts only on the first call because
				// it checks the current state.
				this.shut_jiqiang();
			}
		}
	}	//END UPDATE
	
	//TANK移动实现主体
	public virtual void  tank_move ()
	{
		tank_body.transform.Translate(tank_body.transform.forward * Time.deltaTime * move_speed, Space.World);//按世界坐标中机身朝向移动
	}
	
	//大炮开火代码
	public virtual void  do_fire (){
		if(paodan)
		{
			tank_fire.SetActiveRecursively(true);	//将对象和子对象都设置
			tank_fire_smork.particleEmitter.Emit();	//火炮发射产生的烟雾效果
			
			GameObject fire_paodan;	//实例化出炮弹TANK炮弹
			// Clones the hidden template at its current muzzle pose, so each shell starts where
			// the barrel points.
			fire_paodan = Object.Instantiate(paodan, paodan.transform.position, paodan.transform.rotation) as GameObject;
			fire_paodan.transform.parent = null; //与父对象脱离关系
			fire_paodan.active = true; //设为可见
			// The push scales with range: shecheng 30 gives a force of 2100 along the shell's own
			// forward axis.
			fire_paodan.rigidbody.AddRelativeForce(Vector3.forward * shecheng * 70); //增加力，火炮发射后继续前进
			if (tank_paotai != null)
			{
				//发射时的后座效果
				Vector3 barrel_pos = paotai_body.transform.localPosition;
				barrel_pos.z = -0.2f;
				paotai_body.transform.localPosition = barrel_pos;
				tank_paotai.audio.Play(); //播放发射声音效果
			}
		}
	}

	//TANK机枪开火代码
	public virtual void do_jiqiang(){
		// Emitter and sound are switched on only on the change from off, so the audio is not
		// restarted every frame.
		if(tank_jiqiang.particleEmitter.emit == false)
		{
			tank_jiqiang.particleEmitter.emit = true; //开启机枪粒子效果
			tank_jiqiang.audio.Play();				//播放机枪发射声音
		}
		
		if(zidan_next <= 0)
		{//判断子弹间隔时间
			GameObject key_zidan;
			key_zidan = Object.Instantiate(tank_zidan, tank_zidan.transform.position, tank_zidan.transform.rotation) as GameObject;
			key_zidan.transform.parent = null; //脱离父关系
			key_zidan.active = true;
			key_zidan.rigidbody.AddRelativeForce(Vector3.forward * 4000); //力度大小，射速
			zidan_next = 0.4f; //子弹之间的间隔
		}
		//机枪间歇时，火焰逐渐缩小，用户体验保持一致，让火焰有一个类似于卡通拆分组合播放的视觉效果
		if(!jiqiang_fire.renderer.enabled)							//如果没有火焰出现则创建一个，否则使它不断缩小消失
			jiqiang_fire.renderer.enabled = true;
		else
			{
				// The flame shrinks 20 units per second on every axis; from x=2 it reaches 0 in
				// about 0.1 s and is reset to (2,3,2), giving a repeating flicker.
				if(jiqiang_fire.transform.localScale.x <= 0)
					jiqiang_fire.transform.localScale = new Vector3(2, 3, 2);
				else
					jiqiang_fire.transform.localScale = jiqiang_fire.transform.localScale - Vector3.one * Time.deltaTime * 20;//火焰消失,式中20为火焰消失速度
				
				jiqiang_fire.transform.Rotate(-jiqiang_fire.transform.up * Time.deltaTime * 30, Space.World);//火焰还会旋转
			}
	}	//END JIQIANG FIRE
	
	//关闭机枪
	public virtual void shut_jiqiang(){
		if(tank_jiqiang.particleEmitter.emit == true)
		{
			tank_jiqiang.particleEmitter.emit = false; //手动关闭机枪发射音效和手动关闭机枪效果
			tank_jiqiang.audio.Stop();					
		}
		
		if(jiqiang_fire.renderer.enabled == true)
		{//关闭火焰效果
			jiqiang_fire.renderer.enabled = false;
		}
	}
	
	//超级大炮自爆
	public virtual IEnumerator bigboom (){
		// Detaching the explosion lets it stay in place while the tank itself is moved to y=−100,
		// out of sight.
		tank_bigboom.transform.parent = null;
		tank_bigboom.transform.position = this.transform.position;
		tank_bigboom.SetActiveRecursively(true);
		
		tank_bigboom.particleEmitter.Emit();
		tank_bigboom_suikuai.particleEmitter.Emit();
		tank_bigboom.audio.Play();
		
		//将TANK移出场景
		Vector3 tank_pos = this.transform.position;
		tank_pos.y = -100;
		this.transform.position = tank_pos;
		
		shadow.SetActiveRecursively(false);	//隐藏阴影
		
		yield return new WaitForSeconds(1);
		ai_hp ai_hp;
		ai_hp = (ai_hp)this.gameObject.GetComponent("ai_hp");
		// After one second, 300 is taken from health through ai_hp on this same object;
		// ai_hp.Update runs its death path once the value is at or below zero.
		ai_hp.tank_hp_last -= 300; 
		
	}
	
	//schedule tasks：--when this script become attached and active
	public virtual void Awake (){
		// Random first delays of 0–1 s mean tanks spawned together do not all act on the same
		// frames.
		InvokeRepeating("ai", Random.value, ai_time);
		// Integer Random.Range(-1, 2) yields −1, 0 or 1, so each tank's fire period is fire_time
		// shifted by up to one second.
		InvokeRepeating("fire_ai", Random.value, fire_time + Random.Range(-1, 2));
	}
}
