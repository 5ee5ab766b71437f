using UnityEngine;
/// <summary>
/// Класс содержит методы для обработки событий тапа и зажатия(long tap)
/// </summary>
public abstract class TouchReciever : PoolComponent
{
	private bool _pressed;
    private float _pressedTime;
    private bool _clicked;
    private bool _longPressed;
    private bool _longPressStarted;
	public const float LONG_PRESS_TIME = 2f;

	/// <summary>
	/// Uses real time, so Time.timeScale does not affect it. Before the first press it equals the
	/// time since startup.
	/// </summary>
	public float PressTimer { get { return Time.realtimeSinceStartup - _pressedTime; } }

	/// <summary>
	/// Called when mouce passed over the collider attached to this object
	/// </summary>
	public virtual void OnHover() { }

	/// <summary>
	/// Call this function in order to asume in a right way when to call long click and when to call simple click
	/// </summary>
	/// <param name="isDown"></param>
	public void OnPress(bool isDown)
	{
		_longPressed = false;
		_longPressStarted = false;
        if (isDown)
            _pressedTime = Time.realtimeSinceStartup;
        // Overrides of OnPressed still see the previous _pressed value.
        OnPressed(isDown);
		_pressed = isDown;
	}

	/// <summary>
	/// Called when mouse down or up happened while mouse on the collider attached to this object
	/// </summary>
	/// <param name="isDown"></param>
	public virtual void OnPressed(bool isDown) { }

	/// <summary>
	/// Called when click happened while mouse on the collider attached to this object
	/// </summary>
	public virtual void OnClicked() { }

	public void OnClick()
	{
		// Drops repeat clicks until the next FixedUpdate. A hold longer than LongPressDelay gives
		// OnLongClick instead of OnClicked.
		if (_clicked) return;
		_clicked = true;

		if (PressTimer > Constants.LongPressDelay)
			OnLongClick();
		else
			OnClicked();
	}

	/// <summary>
	/// Called when double click happened while mouse on the collider attached to this object
	/// </summary>
	public virtual void OnDoubleClick() { }

	/// <summary>
	/// Called when this object is selected or deselected
	/// </summary>
	/// <param name="selected"></param>
	public virtual void OnSelect(bool selected) { }

	/// <summary>
	/// Called when long click happened while mouse on the collider attached to this object
	/// </summary>
	public virtual void OnLongClick() { }

	public virtual void OnLongPressStart()
	{
	}

	public virtual void OnLongPress()
	{
	}

	// unity event
	public void FixedUpdate()
	{
		_clicked = false;
		if (_pressed && !_longPressed)
		{
			if (PressTimer > Constants.LongPressDelay)
			{
				_longPressed = true;
				OnLongPress();
			}
			else if(!_longPressStarted && PressTimer > Constants.LongPressStartDelay)
			{
				_longPressStarted = true;	
				OnLongPressStart();
			}
		}
	}
}
