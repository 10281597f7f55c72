/*
 * When a collider tagged Player enters, sets the parent's TutorialGUI enabled and visible to
 * IsAvtive. If NextPoint is set, it also moves the player two units above NextPoint and gives it
 * NextPoint's rotation.
 */
using UnityEngine;

[System.Serializable]
public class trigger : MonoBehaviour {
	
	public bool IsAvtive;
	public Transform NextPoint;
  public trigger () {
  }

	
	
	public virtual new void OnTriggerEnter (Collider other) {
	if(other.tag=="Player")
		{
		(transform.parent.gameObject.GetComponent(typeof(TutorialGUI)) as TutorialGUI ).enabled=IsAvtive;
		(transform.parent.gameObject.GetComponent(typeof(TutorialGUI)) as TutorialGUI ).DisplayBool = IsAvtive;
		
				if(NextPoint!=null)
				{
				var Where = NextPoint.position;
				Where.y = NextPoint.position.y  + 2;
				other.transform.position= Where;
				other.transform.rotation = NextPoint.rotation;
				print("Dog");
				}

		}
	}
	


	
	public virtual new void Main () {
	}
}
