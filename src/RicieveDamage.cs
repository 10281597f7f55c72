using UnityEngine;

/// <summary>
/// Damage from bots, grenades, missiles and zombies, on an avatar, one of its hit boxes or the
/// local player. It is called on the server only, so it runs the server's blood count directly.
/// </summary>
[System.Serializable]
public class RicieveDamage : MonoBehaviour {
	
	public virtual void BotDamages (int DamageGet, int AttackerID) {
		// The local player, tagged "Player", has no Prefabscript0: it is this peer's own ID.
		Prefabscript0 Avatar = transform.root.GetComponent(typeof(Prefabscript0)) as Prefabscript0;
		int ID = Avatar ? Avatar.PlayerID : Server_PosRotMapAnim.MyIDStatic;
		Server_PosRotMapAnim NetScr = GameObject.FindWithTag("NetWorkManager").GetComponent(typeof(Server_PosRotMapAnim)) as Server_PosRotMapAnim;
		NetScr.StartCoroutine(NetScr.RefreshBloodServer(DamageGet, ID, AttackerID));
	}
	
	// A zombie is nobody's kill, so the attacker is -1.
	public virtual void ZombieDamage (int DamageGet) {
		BotDamages(DamageGet, -1);
	}
	
	public virtual void Main () {
	}
}
