using UnityEngine;

public class JoystickEvent : MonoBehaviour {

	public bool isIdle;
	public bool isRunning;
	public GameObject person;
	/// <summary>
	/// Filled in Start from the person object's Animator; both joystick handlers play their states
	/// through it.
	/// </summary>
	Animator animator;

	void Awake()
	{

	}

	void Start ()
	{
		isIdle = true;
		animator = person.GetComponent<Animator>();
	}

	void Update ()
	{

	}

	void OnEnable()
	{
		// Handlers are attached while the component is enabled and detached in OnDisable, so a
		// disabled instance gets no joystick events.
		EasyJoystick.On_JoystickMove += On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
	}

	void OnDisable()
	{
		EasyJoystick.On_JoystickMove -= On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
	}

	void OnDestroy()
	{
		EasyJoystick.On_JoystickMove -= On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
	}

	void On_JoystickMoveEnd(MovingJoystick move)
	{
		// Only this joystick's release resets the character to Idle; other joysticks are ignored.
		if (move.joystickName == "Move_Turn_Joystick")
		{
			animator.Play("Idle");
			isIdle = true;
			isRunning = false;
		}
	}

	void On_JoystickMove(MovingJoystick move)
	{
		if (move.joystickName == "Move_Turn_Joystick")
		{
			// Both bounds are strict: y = 0.5 or -0.5 plays walkShoot, but y exactly 0, 1 or -1
			// matches neither branch and leaves the state unchanged.
			if(move.joystickAxis.y < 1f && move.joystickAxis.y > 0f)
			{
				animator.Play("walkShoot");
				isIdle = false;
				isRunning = true;
			}
			if(move.joystickAxis.y < 0f && move.joystickAxis.y > -1f)
			{
				animator.Play("walkShoot");
				isIdle = false;
				isRunning = true;
			}

		}
	}
}
