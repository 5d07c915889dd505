/*
 * Turns keyboard and mouse input into the Character's input setters once per frame, and switches
 * the FirstPersonMover's weapon with the 1 and 2 keys. Input is ignored for half a second after
 * Start and after every CursorDisabled event, and while the cursor is enabled; on those frames no
 * setter runs, so the Character keeps the last values it was given.
 */
using UnityEngine;

public class PlayerInputController : MonoBehaviour
{
	private Character _character;
	private FirstPersonMover _firstPersonMover;
	
	private float _timeToActivate;
	
	// ------------------------------------------------------------------------------------------
	// UNITY METHODS
	// ------------------------------------------------------------------------------------------
	private void Start()
	{
		_character = GetComponent<Character>();
		_firstPersonMover = GetComponent<FirstPersonMover>();
		if (_firstPersonMover != null)
		{
			_firstPersonMover.SetEquippedWeaponType(WeaponType.Sword);
		}
		
		_timeToActivate = Time.time + 0.5f;
		
		// Paired with the removal in OnDestroy so the event never reaches a destroyed controller.
		Singleton<GlobalEventManager>.Instance.AddEventListener(GlobalEvents.CursorDisabled, onCursorDisabled);
	}
	
	private void OnDestroy()
	{
		Singleton<GlobalEventManager>.Instance.RemoveEventListener(GlobalEvents.CursorDisabled, onCursorDisabled);	
	}
	
	// ------------------------------------------------------------------------------------------
	// PRIVATE METHODS
	// ------------------------------------------------------------------------------------------
	private void onCursorDisabled()
	{
		_timeToActivate = Time.time + 0.5f;
	}
	
	private void Update()
	{
		if (Time.time < _timeToActivate || 
			Singleton<InputManager>.Instance.IsCursorEnabled())
		{
			return;
		}
		
		float sensitivity = Singleton<SettingsManager>.Instance.GetMouseSensitivity();
		// Only vertical look is inverted: with sensitivity 2, Mouse Y 0.5 and inversion on, the
		// vertical value is -1.
		int inverted = Singleton<SettingsManager>.Instance.GetInvertMouse() ? -1 : 1;
		
		_character.SetUpKeyDown(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow));
		_character.SetDownKeyDown(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow));
		_character.SetRightKeyDown(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow));
		_character.SetLeftKeyDown(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow));
		
		// Jump is sent only on the frame Space goes down, whereas movement keys report being held.
		_character.SetJumpKeyDown(Input.GetKeyDown(KeyCode.Space));


		_character.SetVerticalCursorMovement(Input.GetAxis("Mouse Y") * sensitivity * inverted);
		_character.SetHorizontalCursorMovement(Input.GetAxis("Mouse X") * sensitivity);
		
		// Each mouse button is reported three ways: pressed this frame, released this frame, and
		// held.
		_character.SetAttackKeyDown(Input.GetMouseButtonDown(0));
		_character.SetAttackKeyUp(Input.GetMouseButtonUp(0));
		_character.SetAttackKeyHeld(Input.GetMouseButton(0));
		
		_character.SetSecondAttackKeyDown(Input.GetMouseButtonDown(1));
		_character.SetSecondAttackKeyUp(Input.GetMouseButtonUp(1));
		_character.SetSecondAttackKeyHeld(Input.GetMouseButton(1));
		
		if (_firstPersonMover != null)
		{
			if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				_firstPersonMover.SetEquippedWeaponType(WeaponType.Sword);
			}
			if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				_firstPersonMover.SetEquippedWeaponType(WeaponType.Bow);
			}
		}		
	}
}
