/*
 * Keeps pools of impact effects and plays them both locally and on other peers. Main allocates six
 * arrays of length TotalCache, and Start fills each one with copies of a single Pre prefab.
 * InstatiatePar plays the next pooled effect of the chosen type and then sends ParIn to the
 * others, which play it from their own pools. BulletID is one ring index shared by all the types.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class ParticleNet : MonoBehaviour {
	
	public GameObject[] Pre;
	public int BulletID;
	public int TotalCache = 10;
	public GameObject[] Concretecache;
	public GameObject[] Woodcache;
	public GameObject[] Metalcache;
	public GameObject[] Dirtcache;
	public GameObject[] Bloodcache;
	
	public GameObject[] untaggedcache;

	
	public virtual new void Start () {
	
		// Start needs the arrays to have at least TotalCache slots. Pre needs at least seven
		// entries because index 6 is read.
		for(var i=0;i<TotalCache;i++)
		{
		
			Concretecache[i]=Instantiate(Pre[1],Vector3.zero,transform.rotation) as GameObject;
			Woodcache[i]=Instantiate(Pre[2],Vector3.zero,transform.rotation) as GameObject;
			Metalcache[i]=Instantiate(Pre[3],Vector3.zero,transform.rotation) as GameObject;
			Dirtcache[i]=Instantiate(Pre[4],Vector3.zero,transform.rotation) as GameObject;
			Bloodcache[i]=Instantiate(Pre[6],Vector3.zero,transform.rotation) as GameObject;
			
			untaggedcache[i]=Instantiate(Pre[0],Vector3.zero,transform.rotation) as GameObject;
		}	
	}
	



	public virtual new void InstatiatePar (Vector3 place, Quaternion rot, int Which) {
	// The index advances before it is used. With TotalCache 10 the slots go 1 to 9 and then 0, so
	// a slot comes round again after ten effects.
	BulletID++;
		if(BulletID>=TotalCache)
		{
		BulletID=0;
		}
		

		// Which values 0 to 4 and 6 choose a pool. Any other value plays nothing locally but is
		// still sent to the others.
		switch(Which)
		{
		case 0:
			(untaggedcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(place,rot);
			
			break;
		
		case 1:
			(Concretecache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(place,rot);
			break;
		
		case 2:
			(Woodcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(place,rot);
			break;
		
		case 3:
			(Metalcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(place,rot);		
			break;

		case 4:

			(Dirtcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(place,rot);		
			break;
		
	 	case 6:
		
			(Bloodcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(place,rot);		
			break;			

		}
		
		// The call goes only to RPCMode.Others, so the caller's own effect is not played a second
		// time.
		networkView.RPC("ParIn", RPCMode.Others, place,rot,Which);	
	}
	
	
	
	
	[RPC]
	public virtual new void ParIn (Vector3 PartiPlace,Quaternion rotate,int Which) {
		// Each remote effect takes the next slot, as a local one does.
		BulletID++;
		if(BulletID>=TotalCache)
		{
		BulletID=0;
		}

		switch(Which)
		{
			case 0:
			(untaggedcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(PartiPlace,rotate);

			break;
		
			case 1:
			(Concretecache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(PartiPlace,rotate);
			break;
		
			case 2:
			(Woodcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(PartiPlace,rotate);
			break;
		
			case 3:
			(Metalcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(PartiPlace,rotate);		
			break;

			case 4:

			(Dirtcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(PartiPlace,rotate);		
			break;
		
	 		case 6:
		
			(Bloodcache[BulletID].GetComponent(typeof( ParticleScript)) as  ParticleScript ).PlayOne(PartiPlace,rotate);		
			break;			
		}
	}
	
	public virtual new void Main () {
		// Array sizes are taken from TotalCache at the time of this call. Start and the ring index
		// must use the same TotalCache to stay inside the arrays.
		Concretecache = new GameObject[TotalCache];
		Woodcache = new GameObject[TotalCache];
		Metalcache = new GameObject[TotalCache];
		Dirtcache = new GameObject[TotalCache];
		Bloodcache = new GameObject[TotalCache];		
		untaggedcache = new GameObject[TotalCache];	
	}
}
