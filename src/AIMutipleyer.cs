using UnityEngine;

/// <summary>
/// The bot's body, made by Server_PosRotMapAnim.CreateBot. On the server it takes the nearest
/// live player, turns to it, closes in with its NavMeshAgent and opens fire within AttackRange;
/// AnimStatus is the Actions state sent to its avatar.
/// </summary>
[System.Serializable]
public class AIMutipleyer : MonoBehaviour {
	
	public int BotID;
	public int AnimStatus;
	public float AttackRange = 20;
	public float TurnSpeed = 10;
	public GameObject Enemy;
	public bool Dead;
	private NavMeshAgent agent;
	private RifleScript_AI Rifle;
	private Server_PosRotMapAnim NetScr;
	
	public virtual void Start () {
		agent = GetComponent<NavMeshAgent>();
		// The body is turned here, toward the enemy, not by the agent.
		agent.updateRotation = false;
		Rifle = GetComponentInChildren(typeof(RifleScript_AI)) as RifleScript_AI;
		NetScr = GameObject.FindGameObjectWithTag("NetWorkManager").GetComponent(typeof(Server_PosRotMapAnim)) as Server_PosRotMapAnim;
	}
	
	// Sent right after the bot is made, before its Start.
	public virtual void SetID (int ID) {
		BotID = ID;
		(GetComponentInChildren(typeof(RifleScript_AI)) as RifleScript_AI).BotID = ID;
	}
	
	public virtual void Update () {
		if (!Network.isServer || Dead) return;
		
		// Live players are those present whose DieBuffer is set; the bot skips its own avatar.
		Enemy = null;
		float EnemyDistance = Mathf.Infinity;
		for (int i = 0; i < NetScr.GameingPlayer.Length; i++) {
			if (i != BotID && NetScr.PlayerBool[i] && NetScr.DieBuffer[i] && NetScr.GameingPlayer[i] != null) {
				float Distance = Vector3.Distance(transform.position, NetScr.GameingPlayer[i].transform.position);
				if (Distance < EnemyDistance) {
					Enemy = NetScr.GameingPlayer[i];
					EnemyDistance = Distance;
				}
			}
		}
		Rifle.target = Enemy;
		
		if (Enemy == null) {
			agent.Stop();
			Rifle.OpenFire = false;
			AnimStatus = (int)Actions.IDLE;
			return;
		}
		
		// Flattening y keeps the body turning only around the vertical axis.
		Vector3 direction = Enemy.transform.position - transform.position;
		direction.y = 0;
		if (direction != Vector3.zero)
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * TurnSpeed);
		
		if (EnemyDistance > AttackRange) {
			agent.Resume();
			agent.SetDestination(Enemy.transform.position);
			Rifle.OpenFire = false;
			AnimStatus = (int)Actions.WALKFOWARD;
		} else {
			agent.Stop();
			Rifle.OpenFire = true;
			AnimStatus = (int)Actions.IDLEFIRING;
		}
	}
	
	public virtual void IDead () {
		Dead = true;
		agent.Stop();
		Rifle.OpenFire = false;
		AnimStatus = (int)Actions.DEATH;
	}
	
	public virtual void Restore () {
		Dead = false;
		AnimStatus = (int)Actions.IDLE;
	}
	
	public virtual void Main () {
	}
}
