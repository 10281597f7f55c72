/*
 * Drives a first-person player body each frame from keyboard or mobile input: it moves a
 * CharacterController, applies hand-rolled gravity, jumping and fall landing, lowers the head
 * while crouching and plays weapon and footstep animations and sounds. Update is the single entry
 * point; it reads shared static flags from GearsManager, RifleScript, GroundedDetecter and
 * MobileInput, picks a movement code in actiontype, and ends by calling ActionDetective to publish
 * an Actions value in the static ActionNow. Footstep coroutines share one step flag so that only
 * one step sound plays per step interval. Start must run first, because it caches the base speeds,
 * step intervals and head height that crouching scales from.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class CharactorControlerNew : MonoBehaviour
{
	public float MouseSensity = 0.2f;
	public GameObject MouseX;
	public GameObject MouseY;
	/// <summary>
	/// Static, so one value is shared by every instance; Update copies it into ActioNowPrivate at
	/// the start of a frame, before ActionDetective overwrites it, so the copy holds the previous
	/// frame's action.
	/// </summary>
	public static int ActionNow;
	public int ActioNowPrivate;
	public float walkspeed = 1;
	float OriginWalkSpeed;
	public float runspeed;
	float OriginRunSpeed;
	public bool grounded;
	public float height;
	/// <summary>
	/// Movement code set by Update: 0 idle, 1 walk forward, 2 walk back, 3 left, 4 right, 5 run
	/// forward, 6 run back; ActionDetective also maps 8, which this class never assigns.
	/// </summary>
	public int actiontype;
	public bool IsFire;
	public bool IsAim;
	public bool IsLoading;
	public GameObject playerWeapons;
	public GameObject MainCamera;
	public GameObject WeaponFallAnim;
	public object DownVector;
	public float jumpspeed = 6;
	public float NextJump;
	public float FallJumpableTime = 0.5f;
	float JumpTimeSet;
	bool JumpAble = true;
	public float RunAnimSpeed = 1;
	public float WalkAnimSpeed = 1;
	public float fallspeed = 1;
	bool falling = true;
	public float FallDamagedSpeed;
	public AudioClip[] drop;
	public GameObject PlayerHead;
	public float CrouchAnimSpeed;
	public bool Crouching;
	public float PeoneAnimSpeed;
	public bool Proning;
	public float crouchHight;
	float OrinHight;
	public float CrouchDownSpeed = 0.6f;
	public float StandUpSpeed = 0.6f;
	public GameObject RuningAnim;
	public bool Shooting;
	public bool IsAiming;
	public float RunAllowTime;
	public float RunCalmTime = 0.5f;
	Vector3 velocity = Vector3.zero;
	public GameObject NetWorkManager;
	public float gravity = 10.0f;
	Vector3 velocity2 = Vector3.zero;
	public CharacterController controller;
	float LeftGroundedTime;
	public bool LeftGroundedTimeBool;
	public float JumpLeftGroundTime;
	public bool Jumping;
	/// <summary>
	/// Static: while true, Update skips all movement, gravity, jump and action detection for every
	/// instance.
	/// </summary>
	public static bool PlayerMovementLocked;
	bool RunPlayed;
	bool fallDamage;
	public float fallDamageValue = -3;
	public AudioClip FallEffect;
	public float TheFallSpeed;
	public AudioClip[] concrete;
	public AudioClip[] wood;
	public AudioClip[] dirt;
	public AudioClip[] metal;
	public AudioClip[] snow;
	bool step = true;
	public float audioStepLengthWalk = 0.45f;
	float OrinaudioStepLengthWalk;
	public float audioStepLengthRun = 0.25f;
	float OrinaudioStepLengthRun;
	float TimeSet;

	/// <summary>
	/// Caches the inspector values as originals, so that crouching can scale them each frame
	/// without the factors compounding.
	/// </summary>
	public void Start()
	{
		StartCoroutine(SetMouseSensityData());
		OrinHight = PlayerHead.transform.localPosition.y;
		OriginWalkSpeed = walkspeed;
		OriginRunSpeed = runspeed;
		OrinaudioStepLengthWalk = audioStepLengthWalk;
		OrinaudioStepLengthRun = audioStepLengthRun;
		DownVector = transform.TransformDirection(new Vector3(0, -1, 0));
		playerWeapons.animation["Run"].speed = RunAnimSpeed;
		playerWeapons.animation["Walk"].speed = WalkAnimSpeed;
		RuningAnim.animation.animation["ToRun"].speed = 2;
		RuningAnim.animation.animation["ToWalk"].speed = 1.5f;
		controller = GetComponent(typeof(CharacterController)) as CharacterController;
		RunPlayed = false;
	}

	/// <summary>
	/// Runs every frame, in this order: run/walk transition animation, crouch scaling, directional
	/// movement, idle detection, jump, gravity, landing, then action detection.
	/// </summary>
	public void Update()
	{
		if(!PlayerMovementLocked)
		{
			//PLAYERCONTROLLOR
			ActioNowPrivate = ActionNow;
			IsFire = GearsManager.IsShooting;
			IsAim = GearsManager.IsAiming;
			IsLoading = RifleScript.Loading;

			if(Input.GetButtonUp("Run"))
			{
				// Releasing Run delays the next sprint: with RunCalmTime 0.5, releasing at t=3.0
				// makes a forward run before t=3.5 fall back to walking.
				RunAllowTime = Time.time + RunCalmTime;
			}

			// Plays ToRun once when a grounded run begins and ToWalk when the run ends or the
			// player leaves the ground; RunPlayed remembers which one was last started.
			if(actiontype == 5 && !Crouching)
			{
				if(RunPlayed && !GroundedDetecter.Ground)
				{
					RuningAnim.animation.Play("ToWalk");
					RunPlayed = false;
				}
				if(!RunPlayed && GroundedDetecter.Ground)
				{
					if(!RuningAnim.animation.isPlaying) RuningAnim.animation.Play("ToRun");
					RunPlayed = true;
				}
			}
			else if(RunPlayed)
			{
				RuningAnim.animation.Play("ToWalk");
				RunPlayed = false;
			}

			// Reset to zero every frame, so each SmoothDamp call starts from zero velocity.
			float smooth = 0;
			// On mobile, LeftControl is ignored and Crouching keeps whatever value other code set
			// on the public field.
			if(!MobileInput.IsUsingMobileInput)
			{
				if(Input.GetKey(KeyCode.LeftControl)) Crouching = true;
				else Crouching = false;
			}

			if(Crouching)
			{
				float newHight = Mathf.SmoothDamp(PlayerHead.transform.localPosition.y, crouchHight, ref smooth, CrouchDownSpeed);
				Vector3 HeadNewPosition = PlayerHead.transform.localPosition;
				HeadNewPosition.y = newHight;
				PlayerHead.transform.localPosition = HeadNewPosition;
				// Crouching scales speed and animation by 0.4 and spaces footsteps 2.5 times
				// wider: a walk of 1 becomes 0.4 and a 0.45 s step interval becomes 1.125 s.
				walkspeed = OriginWalkSpeed * 0.4f;
				audioStepLengthWalk = OrinaudioStepLengthWalk * 2.5f;
				audioStepLengthRun = OrinaudioStepLengthRun * 2.5f;
				playerWeapons.animation["Walk"].speed = WalkAnimSpeed * 0.4f;
				runspeed = OriginRunSpeed * 0.4f;
				playerWeapons.animation["Run"].speed = RunAnimSpeed * 0.4f;
			}
			if(!Crouching)
			{
				float newHight2 = Mathf.SmoothDamp(PlayerHead.transform.localPosition.y, OrinHight, ref smooth, StandUpSpeed);
				Vector3 HeadNewPosition2 = PlayerHead.transform.localPosition;
				HeadNewPosition2.y = newHight2;
				PlayerHead.transform.localPosition = HeadNewPosition2;
				audioStepLengthWalk = OrinaudioStepLengthWalk;
				audioStepLengthRun = OrinaudioStepLengthRun;
				walkspeed = OriginWalkSpeed;
				playerWeapons.animation["Walk"].speed = WalkAnimSpeed;
				runspeed = OriginRunSpeed;
				playerWeapons.animation["Run"].speed = RunAnimSpeed;
			}

			// The four direction blocks are independent ifs, so combined keys add their moves
			// together, and the last block that runs decides actiontype, with left taking
			// precedence over right, back and forward.
			if(Input.GetButton("MoveFoward") || MobileInput.MoveStatusY == 0)
			{
				// footsteps reads actiontype before this frame assigns it, so it uses the previous
				// frame's code.
				footsteps();

				if(Input.GetButton("Run") || MobileInput.IsRun)
				{
					if(Time.time > RunAllowTime)
					{
						// A sprint needs no strafe key held; with Run and a strafe key held, this
						// branch moves nothing forward and the strafe block below moves the
						// player.
						if(!Input.GetButton("MoveLeft") && !Input.GetButton("MoveRight"))
						{
							controller.Move(transform.forward * runspeed * Time.deltaTime);
							if(GroundedDetecter.Ground) playerWeapons.animation.CrossFade("Run");
							else playerWeapons.animation.CrossFade("IdleAnim");
							actiontype = 5;
						}
					}
					else
					{
						controller.Move(transform.forward * walkspeed * Time.deltaTime);
						if(GroundedDetecter.Ground) playerWeapons.animation.CrossFade("Walk");
						actiontype = 1;
					}
				}
				else
				{
					controller.Move(transform.forward * walkspeed * Time.deltaTime);
					if(GroundedDetecter.Ground) playerWeapons.animation.CrossFade("Walk");
					actiontype = 1;
				}
			}

			if(Input.GetButton("MoveBackward") || MobileInput.MoveStatusY == 1)
			{
				footsteps();
				if(Input.GetButton("Run") || MobileInput.IsRun)
				{
					if(!Input.GetButton("MoveLeft") && !Input.GetButton("MoveRight"))
					{
						// Running backward moves at 70% of runspeed.
						controller.Move(transform.forward * -0.7f * runspeed * Time.deltaTime);
						playerWeapons.animation.CrossFade("Run");
						actiontype = 6;
					}
				}
				else
				{
					controller.Move(transform.forward * -walkspeed * Time.deltaTime);
					playerWeapons.animation.CrossFade("Walk");
					actiontype = 2;
				}
			}
			if(Input.GetButton("MoveRight") || MobileInput.MoveStatusX == 0)
			{
				footsteps();
				controller.Move(transform.right * walkspeed * Time.deltaTime);
				playerWeapons.animation.CrossFade("Walk");
				actiontype = 4;
			}
			if(Input.GetButton("MoveLeft") || MobileInput.MoveStatusX == 1)
			{
				footsteps();
				controller.Move(-transform.right * walkspeed * Time.deltaTime);
				playerWeapons.animation.CrossFade("Walk");
				actiontype = 3;
			}

			if(!MobileInput.IsUsingMobileInput)
			{
				// A Jump or Crouch press in this frame prevents the reset to idle, so the previous
				// movement code is kept for that frame.
				if(!Input.GetButton("MoveLeft") && !Input.GetButton("MoveRight") && !Input.GetButton("MoveBackward") && !Input.GetButton("MoveFoward") && !Input.GetButtonDown("Jump") && !Input.GetButtonDown("Crouch"))
				{
					actiontype = 0;
					playerWeapons.animation.CrossFade("IdleAnim");
				}
			}
			else
			{
				// Mobile input counts as idle only when both axis states are -1.
				if(MobileInput.MoveStatusX == -1 && MobileInput.MoveStatusY == -1)
				{
					actiontype = 0;
					playerWeapons.animation.CrossFade("IdleAnim");
				}
			}

			// Jump while the jump button is held, the player is grounded and not crouching
			if(Input.GetButton("Jump") && GroundedDetecter.Ground == true && !Crouching && JumpAble)
			{
				// Recording the take-off time lets the ground check below ignore contact during
				// the first 0.3 s of the jump.
				JumpLeftGroundTime = Time.time;
				Jumping = true;
				controller.Move(Vector3.zero);
			}

			// If jump button pressed
			if(Jumping) controller.Move(Vector3.up * jumpspeed * Time.deltaTime);

			// Player back to ground
			if(GroundedDetecter.Ground && Time.time > LeftGroundedTime && Time.time > JumpLeftGroundTime + 0.3f) Jumping = false;

			//--------------------------------FALLING SPEED--------------------------------
			if(controller.velocity.y < FallDamagedSpeed && !controller.isGrounded)
			{
				fallDamage = true;
			}
			// FALLING FAST
			// Left Ground, then accelerate y velocity by gravity (downwds)
			float acceleration = 0.0f;
			// The first ungrounded frame only records the take-off time, marks the player falling
			// and applies no gravity; later frames take the else branch.
			if(!controller.isGrounded && !LeftGroundedTimeBool)
			{
				LeftGroundedTime = Time.time;
				LeftGroundedTimeBool = true;
				falling = true;
			}
			else if(!controller.isGrounded)
			{
				// Fall speed grows linearly with airtime: 0.5 s after leaving the ground with
				// gravity 10, this frame moves the controller at -5 units per second.
				acceleration = (Time.time - LeftGroundedTime) * -gravity;
				Vector3 fallVelocity = Vector3.zero;
				fallVelocity.y = acceleration;
				controller.Move(fallVelocity * Time.deltaTime);
			}
			// When firstly Grounded
			if(controller.isGrounded) LeftGroundedTimeBool = false;

			// Landing after a fall, once per fall
			if(controller.velocity.y < fallspeed && falling)
			{
				if(GroundedDetecter.Ground)
				{
					// The landing speed is negative, which makes the damage computed in faller
					// positive with the default fallDamageValue of -3.
					TheFallSpeed = controller.velocity.y;
					JumpAble = false;
					StartCoroutine(faller());
				}
			}
			ActionDetective();
		}
	}

	/// <summary>
	/// Handles a landing begun by Update. After a damaging fall, jumping is allowed again at once
	/// and fallDamageValue * TheFallSpeed is sent to RefreshBlood; for example -3 * -8 gives 24.
	/// Otherwise jumping is allowed again only after FallJumpableTime. The Fall animation and a
	/// random drop clip play in both cases.
	/// </summary>
	public IEnumerator faller()
	{
		if(fallDamage)
		{
			falling = false;
			JumpAble = true;
			fallDamage = false;
			audio.PlayOneShot(drop[Random.Range(0, drop.Length)]);
			WeaponFallAnim.animation.Play("Fall");
			(NetWorkManager.GetComponent(typeof(Server_PosRotMapAnim)) as Server_PosRotMapAnim).RefreshBlood(fallDamageValue * TheFallSpeed, int.Parse(Network.player.ToString()));
		}
		else
		{
			falling = false;
			WeaponFallAnim.animation.Play("Fall");
			audio.PlayOneShot(drop[Random.Range(0, drop.Length)]);
			yield return new WaitForSeconds(FallJumpableTime);
			JumpAble = true;
			controller.Move(Vector3.zero);
		}
	}

	/// <summary>
	/// Mobile jump path; unlike the keyboard jump it checks only JumpAble, not the ground or crouch
	/// state.
	/// </summary>
	public void MobileJump()
	{
		if(!JumpAble) return;
		JumpLeftGroundTime = Time.time;
		Jumping = true;
		controller.Move(Vector3.zero);
	}

	////////////////footsteps///////////////
	public void footsteps()
	{
		if(GroundedDetecter.Ground)
		{
			if(actiontype == 1 || actiontype == 2 || actiontype == 3 || actiontype == 4)
			{
				if(GroundedDetecter.GroundMe == "Concrete") StartCoroutine(WalkOnConcrete()); //If Standing on Concrete
				if(GroundedDetecter.GroundMe == "Wood") StartCoroutine(WalkOnWood());	//If Standing on Wood
				if(GroundedDetecter.GroundMe == "Metal") StartCoroutine(WalkOnMetal());	//If Standing on Metal
				if(GroundedDetecter.GroundMe == "Dirt") StartCoroutine(WalkOnDirt());	//If Standing on Dirt
				if(GroundedDetecter.GroundMe == "Untagged") StartCoroutine(WalkOnConcrete());	//If Standing on Concrete
				if(GroundedDetecter.GroundMe == "snow") StartCoroutine(WalkOnSnow());
			}

			if(actiontype == 5 || actiontype == 6)
			{
				if(GroundedDetecter.GroundMe == "Concrete") StartCoroutine(RunOnConcrete()); //If Standing on Concrete
				if(GroundedDetecter.GroundMe == "Wood") StartCoroutine(RunOnWood());	//If Standing on Wood
				if(GroundedDetecter.GroundMe == "Metal") StartCoroutine(RunOnMetal());	//If Standing on Metal
				if(GroundedDetecter.GroundMe == "Dirt") StartCoroutine(RunOnDirt());	//If Standing on Dirt
				if(GroundedDetecter.GroundMe == "Untagged") StartCoroutine(RunOnConcrete());	//If Standing on Concrete
				if(GroundedDetecter.GroundMe == "snow") StartCoroutine(RunOnSnow());
			}
		}
	}

	/// <summary>
	/// Every step coroutine follows the same pattern: if step is true it clears it, plays a random
	/// clip from its surface array, waits the walk or run interval read when the coroutine started,
	/// and then sets step again. Calls that arrive during the wait return at once, so the interval
	/// sets the footstep rhythm.
	/// </summary>
	public IEnumerator WalkOnConcrete()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthWalk);
		if((!Proning) && step == true)
		{
			step = false;
			audio.clip = concrete[Random.Range(0, concrete.Length)];
			// Walking on concrete and dirt plays at 0.7 volume; every other surface and every run
			// plays at full volume.
			audio.volume = 0.7f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}

	public IEnumerator RunOnConcrete()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthRun);
		if((!Proning) && step == true)
		{
			step = false;
			TimeSet = TimeSet + audioStepLengthRun;
			audio.clip = concrete[Random.Range(0, concrete.Length)];
			audio.volume = 1.0f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}

	/// <summary>
	/// Only stores the flag; ActionDetective reads IsAim, not IsAiming.
	/// </summary>
	public void AinBool(bool Aiming)
	{
		IsAiming = Aiming;
	}
	///////////////End Footsteps//////////////

	///////////////WOOD Footsteps//////////////
	public IEnumerator WalkOnWood()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthWalk);

		if((!Proning) && step == true)
		{
			step = false;
			audio.clip = wood[Random.Range(0, wood.Length)];
			audio.volume = 1.0f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}

	public IEnumerator RunOnWood()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthRun);

		if((!Proning) && step == true)
		{
			step = false;
			audio.clip = wood[Random.Range(0, wood.Length)];
			audio.volume = 1.0f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}
	///////////////End WOOD Footsteps//////////////

	///////////////NICE SAND Footsteps//////////////
	public IEnumerator WalkOnDirt()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthWalk);

		if((!Proning) && step == true)
		{
			step = false;
			audio.clip = dirt[Random.Range(0, dirt.Length)];
			audio.volume = 0.7f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}

	public IEnumerator RunOnDirt()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthRun);
		if((!Proning) && step == true)
		{
			step = false;
			audio.clip = dirt[Random.Range(0, dirt.Length)];
			audio.volume = 1.0f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}
	///////////////End NICE SAND Footsteps//////////////

	///////////////METAL Footsteps//////////////
	public IEnumerator WalkOnMetal()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthWalk);

		if((!Proning) && step == true)
		{
			step = false;
			audio.clip = metal[Random.Range(0, metal.Length)];
			audio.volume = 1.0f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}

	public IEnumerator RunOnMetal()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthRun);

		if((!Proning) && step == true)
		{
			step = false;
			audio.clip = metal[Random.Range(0, metal.Length)];
			audio.volume = 1.0f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}

	////////// SNOW FOOTSTEPS///
	public IEnumerator WalkOnSnow()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthWalk);

		if((!Proning) && step == true)
		{
			step = false;
			audio.clip = snow[Random.Range(0, snow.Length)];
			audio.volume = 1.0f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}

	public IEnumerator RunOnSnow()
	{
		WaitForSeconds waitTime = new WaitForSeconds(audioStepLengthRun);

		if((!Proning) && step == true)
		{
			step = false;
			audio.clip = snow[Random.Range(0, snow.Length)];
			audio.volume = 1.0f;
			audio.Play();
			yield return waitTime;
			step = true;
		}
	}

	//ActionDetective
	public void ActionDetective()
	{
		if(!GroundedDetecter.Ground) ActionNow = (int)Actions.FALLINGING;//falling
		else
		{
			switch(actiontype)
			{
				case 0://idel
					if(Crouching)//cruching
					{
						if(IsFire) ActionNow = (int)Actions.CRUCHFIRING;
						else if(IsAim) ActionNow = (int)Actions.CRUCHAMING;
						else ActionNow = (int)Actions.CRUCH;
					}
					else//not Crouching
					{
						if(IsFire) ActionNow = (int)Actions.IDLEFIRING;
						else if(IsAim) ActionNow = (int)Actions.IDLEAIMING;
						else if(IsLoading) ActionNow = (int)Actions.LOADING;
						else ActionNow = (int)Actions.IDLE;
					}
					break;
				case 1://walk foward
					if(Crouching)
					{
						if(IsFire) ActionNow = (int)Actions.CRUCHWALKFOWARDFIRING;
						else if(IsAim) ActionNow = (int)Actions.CRUCHWALKFOWARDAIMING;
						else ActionNow = (int)Actions.CRUCHWALKFOWARD;
					}
					else
					{
						if(IsFire) ActionNow = (int)Actions.WALKFOWARDFIRING;
						else if(IsAim) ActionNow = (int)Actions.WALKFOWARDAIMING;
						else ActionNow = (int)Actions.WALKFOWARD;
					}
					break;
				case 2://walk back
					if(Crouching)
					{
						if(IsFire) ActionNow = (int)Actions.CRUCHWALKBACKWARDFIRING;
						else if(IsAim) ActionNow = (int)Actions.CRUCHWALKBACKWARDAIMING;
						else ActionNow = (int)Actions.CRUCHWALKBACKWARD;
					}
					else
					{
						if(IsFire) ActionNow = (int)Actions.WALKBACKWARDFIRING;
						else if(IsAim) ActionNow = (int)Actions.WALKBACKWARDAIMING;
						else ActionNow = (int)Actions.WALKBACKWARD;
					}
					break;
				case 3://walkLEFT
					if(Crouching)
					{
						if(IsFire) ActionNow = (int)Actions.CRUCHWALKLEFTFIRING;
						else if(IsAim) ActionNow = (int)Actions.CRUCHWALKLEFTAIMING;
						else ActionNow = (int)Actions.CRUCHWALKLEFT;
					}
					else
					{
						if(IsFire) ActionNow = (int)Actions.WALKLEFTFIRING;
						else if(IsAim) ActionNow = (int)Actions.WALKLEFTAIMING;
						else ActionNow = (int)Actions.WALKLEFT;
					}
					break;
				case 4://walk right
					if(Crouching)
					{
						if(IsFire) ActionNow = (int)Actions.CRUCHWALKRIGHTFIRING;
						else if(IsAim) ActionNow = (int)Actions.CRUCHWALKRIGHTAIMING;
						else ActionNow = (int)Actions.CRUCHWALKRIGHT;
					}
					else
					{
						if(IsFire) ActionNow = (int)Actions.WAlKRIGHTFIRING;
						else if(IsAim) ActionNow = (int)Actions.WALKRIGHTAIMING;
						else ActionNow = (int)Actions.WALKRIGHT;
					}
					break;
				case 5://Run foward
					if(Crouching)
					{
						if(IsFire) ActionNow = (int)Actions.CRUCHFOWARDFIRING;
						else if(IsAim) ActionNow = (int)Actions.CRUCHFOWARDAIMING;
						else ActionNow = (int)Actions.CRUCHFOWARD;
					}
					else
					{
						ActionNow = (int)Actions.RUNNING;
					}
					break;
				case 6://Run back
					if(Crouching)
					{
						if(IsFire) ActionNow = (int)Actions.CRUCHBACKWARDFIRING;
						else if(IsAim) ActionNow = (int)Actions.CRUCHBACKWARDAIMING;
						else ActionNow = (int)Actions.CRUCHBACKWARD;
					}
					else
					{
						if(IsFire) ActionNow = (int)Actions.RUNBACKWARDFIRING;
						else if(IsAim) ActionNow = (int)Actions.RUNBACKWARDAIMING;
						else ActionNow = (int)Actions.RUNBACKWARD;
					}
					break;
				// Any code without a case, such as 7, leaves ActionNow at its previous value.
				case 8:
					ActionNow = (int)Actions.DEATH;
					break;
			}
		}
	}

	/// <summary>
	/// Waits 0.1 s before applying the saved sensitivity, which is multiplied by 10 for both
	/// MouseLook components: the default 0.2 gives 2.
	/// </summary>
	public IEnumerator SetMouseSensityData()
	{
		yield return new WaitForSeconds(0.1f);
		if(PlayerPrefs.HasKey("MouseSensityData") == true)
		{
			MouseSensity = PlayerPrefs.GetFloat("MouseSensityData");
		}
		(MouseX.GetComponent(typeof(MouseLook)) as MouseLook).sensitivityX = MouseSensity * 10;
		(MouseY.GetComponent(typeof(MouseLook)) as MouseLook).sensitivityY = MouseSensity * 10;
	}

	public void Main()
	{
	}
}
