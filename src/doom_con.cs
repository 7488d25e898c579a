/*
 * Destroys its own object one second after Start.
 */
using UnityEngine;

[System.Serializable]
public class doom_con : MonoBehaviour {

	public float lastTime;
	
	public virtual void  Start (){
		lastTime = 1;
	}

	public virtual void Update (){
		lastTime -= Time.deltaTime;
		if(lastTime <= 0)
			Destroy(gameObject);
	}
}
