/*
 * Die spawns a DeadSoldier copy at this transform. TimeControl then blocks spawning for two
 * seconds, so repeated calls within that window do nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Playdead : MonoBehaviour {
	
	public GameObject DeadSoldier;
	private bool TimeControl = true;
	
	
	public virtual new void Start () {	

	}
	
	public virtual new IEnumerator Die () {
	
		if(TimeControl)
		{
		TimeControl=false;
		Instantiate(DeadSoldier,transform.position,transform.rotation);

		yield return new WaitForSeconds(2);
		
		TimeControl=true;
		
		}
	}
	
	
	
	
	
	public virtual new void Main () {
	}
}
