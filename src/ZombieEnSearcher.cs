/*
 * Chooses the player a zombie chases and reports it to ZombieManager.UpdateZBTarget with ZBID.
 * Search drops the current target when its DieBuffer entry is false. It then scans players within
 * DetectRange whose line-of-sight ray hits a "BotDetected" object, taking the first that is closer
 * than EneDistance. With no target left, it picks a random active player.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ZombieEnSearcher : MonoBehaviour
{
	public int ZBID;
	public float DetectRange = 20;
	public LayerMask NoneDetectLayer;
	public float EneDistance = 999;
	public int EnemyID = -1;
	public bool EnemyDetectedBool = false;
	public GameObject NetWorkManager ;
	public float SearchRate = 5;
	
	
	IEnumerator Start () 
	{
		NetWorkManager = GameObject.FindGameObjectWithTag("NetWorkManager") ;
		yield return new WaitForSeconds(1);
		Search();
	}
	
	void Search()
	{
		
		
		if(EnemyID != -1 && NetWorkManager.GetComponent<Server_PosRotMapAnim>().DieBuffer[EnemyID] == false)
			EnemyID = -1;
		for(int i = 0 ; i <= Server_PosRotMapAnim.CountEnteredPlayer; i ++ )
		{
			if(Server_PosRotMapAnim.PlayerBoolStatic[i] == true
			&& Vector3.Distance(transform.position,  Server_PosRotMapAnim.StaticGamingPlayer[i].transform.position ) < DetectRange )
			{
				RaycastHit Hit = new RaycastHit();
				var Target = Server_PosRotMapAnim.StaticGamingPlayer[i].transform.position - transform.position ;
				Debug.DrawRay(transform.position, Target, Color.black);
				if( Physics.Raycast(transform.position, Target , out Hit ,DetectRange , NoneDetectLayer.value ))
				{
					if(Hit.transform.tag == "BotDetected" 
					&& Vector3.Distance( Server_PosRotMapAnim.StaticGamingPlayer[i].transform.position , transform.position) < EneDistance  )
					{
						EnemyID = i ;
						 EnemyDetectedBool = true ;
						 EneDistance =  Vector3.Distance( Server_PosRotMapAnim.StaticGamingPlayer[i].transform.position , transform.position);
						 break ;
					}else if(EnemyID < i)
					{
						// A blocked ray for a player after the current target resets EneDistance
						// to 99999, so the next scan accepts any visible player.
						EnemyDetectedBool = false ;
						EneDistance = 99999 ;
					}
				}
			}
		}
		
		if(EnemyID == -1)
		{
			EnemyID = Random.Range(0 , Server_PosRotMapAnim.CountEnteredPlayer);
			// Rerolls until PlayerBoolStatic marks the slot active; integer Random.Range never
			// returns CountEnteredPlayer itself.
			while( !Server_PosRotMapAnim.PlayerBoolStatic[EnemyID] )
				EnemyID = Random.Range(0 , Server_PosRotMapAnim.CountEnteredPlayer);
		}
		 NetWorkManager.GetComponent<ZombieManager>().UpdateZBTarget(EnemyID, ZBID);
	}
	
	
	void Main () 
	{
		InvokeRepeating("Search" , 1.5f , SearchRate );
	}
}
