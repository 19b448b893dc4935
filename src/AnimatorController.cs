/*
 * Drives a character's Animator, plus two optional wheel Animators, from game events by toggling
 * named animator parameters. Init finds the character Animator through whichever controller
 * component sits on the same object. Each state method first clears the bool set by the previous
 * state, then sets its own and records it. As a result, at most one of the state bools set here is
 * true at a time. Speed is pushed when run or hit is entered, and again by UpdateSpeed while
 * either is active.
 */
using UnityEngine;

[AddComponentMenu("Animation Controller")]
public class AnimatorController : MonoBehaviour
{
	private const string animatorPlayerId = "playerId";
	private const string animatorIdle = "idle";
	private const string animatorRun = "run";
	private const string animatorDead = "dead";
	private const string animatorSwapLeft = "swapLeft";
	private const string animatorSwapRight = "swapRight";
	private const string animatorHit = "hit";
	private const string animatorJump = "jump";
	private const string animatorRoll = "roll";
	private const string animatorFall = "fall";
	private const string animatorSpeed = "speed";
	private const string animatorWheelHit = "hitEnemy";
	private Animator characterAnimator;
	/// <summary>
	/// Public fields that may stay null; every use is null-checked, so characters without wheels
	/// leave them empty.
	/// </summary>
	public Animator wheelAnimatorFront;
	public Animator wheelAnimatorRear;

	private int playerId;

	/// <summary>
	/// Name of the state bool most recently set true, or empty when no state bool is pending reset.
	/// </summary>
	private string lastStateVar = string.Empty;

	#region Setters/Getters

	void Awake ()
	{
		Init ();
	}

	/// <summary>
	/// Precondition: the object carries a Controller, ControllerEnemyFollow or
	/// ControllerEnemyRandom, checked in that order. With none of them, characterAnimator stays
	/// null and the other methods cannot run.
	/// </summary>
	public void Init ()
	{
		if (transform.GetComponent<Controller>() != null) {
			characterAnimator = transform.GetComponent<Controller>().GetModel().GetComponent<Animator>();
		} else if (transform.GetComponent<ControllerEnemyFollow>() != null) {
			characterAnimator = transform.GetComponent<ControllerEnemyFollow>().GetModel().GetComponent<Animator>();
		} else if (transform.GetComponent<ControllerEnemyRandom>() != null) {
			characterAnimator = transform.GetComponent<ControllerEnemyRandom>().GetModel().GetComponent<Animator>();

		}
	}

	public void SetPlayerId (int id)
	{
		playerId = id;
	}

	public void Pause ()
	{
		characterAnimator.enabled = false;
		if (wheelAnimatorFront != null) 
			wheelAnimatorFront.enabled = false;
		if (wheelAnimatorRear != null) 
			wheelAnimatorRear.enabled = false;
		
	}

	public void Resume ()
	{
		characterAnimator.enabled = true;
		if (wheelAnimatorFront != null) 
			wheelAnimatorFront.enabled = true;
		if (wheelAnimatorRear != null) 
			wheelAnimatorRear.enabled = true;
	}


	/// <summary>
	/// Updates speed only while run or hit is true; other states keep the speed they had when
	/// entered.
	/// </summary>
	public void UpdateSpeed()
	{
		if (characterAnimator.GetBool (animatorRun) || characterAnimator.GetBool (animatorHit))
			characterAnimator.SetFloat (animatorSpeed, GameAttribute.gameAttribute.speed);
	}
	#endregion

	#region Animator Events

	/// <summary>
	/// Also sets the wheels' dead bool to true, so idle stops the wheels just as death and falling
	/// do; CharacterRun is the only method here that clears it.
	/// </summary>
	public void PlayerIdle ()
	{
		ResetLastStateVar();

		characterAnimator.SetInteger (animatorPlayerId, playerId);
		characterAnimator.SetBool (animatorIdle, true);

		if (wheelAnimatorFront != null) 
			wheelAnimatorFront.SetBool (animatorDead, true);
		if (wheelAnimatorRear != null) 
			wheelAnimatorRear.SetBool (animatorDead, true);
		
		
		SetLastStateVar(animatorIdle);
	}

	public void CharacterRun ()
	{
		ResetLastStateVar();

		characterAnimator.SetFloat (animatorSpeed, GameAttribute.gameAttribute.speed);
		characterAnimator.SetBool (animatorRun, true);

		if (wheelAnimatorFront != null) 
			wheelAnimatorFront.SetBool (animatorDead, false);
		if (wheelAnimatorRear != null) 
			wheelAnimatorRear.SetBool (animatorDead, false);
		
		SetLastStateVar(animatorRun);
	}

	public void CharacterDead ()
	{
		if (wheelAnimatorFront != null) 
			wheelAnimatorFront.SetBool (animatorDead, true);
		if (wheelAnimatorRear != null) 
			wheelAnimatorRear.SetBool (animatorDead, true);

		ResetLastStateVar();

		characterAnimator.SetBool (animatorDead, true);

		SetLastStateVar(animatorDead);
	}

	public void CharacterSwapLeft ()
	{
		ResetLastStateVar();

		characterAnimator.SetBool (animatorSwapLeft, true);
		
		SetLastStateVar(animatorSwapLeft);
	}

	public void CharacterSwapRight ()
	{
		ResetLastStateVar();

		characterAnimator.SetBool (animatorSwapRight, true);
		
		SetLastStateVar(animatorSwapRight);
	}

	public void CharacterHit ()
	{
		ResetLastStateVar();

		characterAnimator.SetFloat (animatorSpeed, GameAttribute.gameAttribute.speed);
		characterAnimator.SetBool (animatorHit, true);
		
		SetLastStateVar(animatorHit);
	}

	public void CharacterJump ()
	{
		ResetLastStateVar();

		characterAnimator.SetBool (animatorJump, true);
		
		SetLastStateVar(animatorJump);
	}

	public void CharacterRoll ()
	{
		ResetLastStateVar();

		characterAnimator.SetBool (animatorRoll, true);
		
		SetLastStateVar(animatorRoll);
		
	}

	public void CharacterFall ()
	{
		if (wheelAnimatorFront != null) 
			wheelAnimatorFront.SetBool (animatorDead, true);
		if (wheelAnimatorRear != null) 
			wheelAnimatorRear.SetBool (animatorDead, true);

		ResetLastStateVar();

		characterAnimator.SetBool (animatorFall, true);
		
		SetLastStateVar(animatorFall);
	}
	#endregion

	#region Animator Vars

	void SetLastStateVar (string animatorVar)
	{
		lastStateVar = animatorVar;
	}

	/// <summary>
	/// Example: after CharacterJump, lastStateVar is "jump". CharacterRoll then sets jump false,
	/// clears the record, sets roll true and stores "roll". The playerId and speed values are never
	/// cleared here.
	/// </summary>
	void ResetLastStateVar ()
	{
		if (lastStateVar != string.Empty) {
			characterAnimator.SetBool (lastStateVar, false);
			lastStateVar = string.Empty;
		}
	}

	#endregion
}
