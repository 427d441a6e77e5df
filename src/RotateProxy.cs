/*
 * Spins the object, lowering its z angle by rotateSpeed degrees per second.
 */
using UnityEngine;

public class RotateProxy : MonoBehaviour {
	public float rotateSpeed=100;
	void Update () {
		transform.localEulerAngles-=new Vector3(0,0,rotateSpeed*Time.deltaTime);
	}
	
}
