using UnityEngine;

/// <summary>
/// The race's heads-up display: lap time, lap, speed, position and the portal sign.
/// </summary>
public class ManagerHUD : MonoBehaviour
{
	public static ManagerHUD instance;

	public UILabel lapTime;
	public UILabel lap;
	public UILabel speed;
	public UILabel position;
	public UILabel gyro;
	// Shown while a portal is ahead: green when fast enough to open it, red otherwise.
	public UISprite portal;

	// Times the player's ship had to be put back on the road.
	public int bugReports;

	void Awake()
	{
		instance = this;
	}

	public void setActualLapTime(float time)
	{
		lapTime.text = MathUtils.timerMinutesCenti(time);
	}

	/// <summary>
	/// lap counts from 0, the lap being driven; a finished race shows the last lap.
	/// </summary>
	public void setLap(int lap, int numberOfLaps)
	{
		this.lap.text = Mathf.Min(lap + 1, numberOfLaps) + "/" + numberOfLaps;
	}

	public void setSpeed(float speed)
	{
		this.speed.text = "" + (int)speed;
	}

	public void setPosition(int position)
	{
		this.position.text = position + "/" + World.instance.ships.Count;
	}

	public void reportBug()
	{
		bugReports++;
	}

	public void displayPortal(bool visible, bool active)
	{
		portal.enabled = visible;
		portal.color = active ? Color.green : Color.red;
	}

	public void setGyroValue(int value)
	{
		gyro.text = "" + value;
	}
}
