using UnityEngine;
using Xunit;

/// Player input: keys, touch buttons and tilt reach the player's ShipControl, then its
/// heading. A positive steer turns left.
public class InputTests : GameTest
{
	static ShipControl controls => World.instance.player.getControls();

	// How far the player's ship turns in half a second, in degrees, positive to the right.
	static float Turn()
	{
		float before = World.instance.player.getRotation().eulerAngles.y;
		Loop.RunSeconds(0.5f);
		return (World.instance.player.getRotation().eulerAngles.y - before + 540f) % 360f - 180f;
	}

	[Fact]
	public void ArrowKeysSteerThePlayersShipAndSpaceBoosts()
	{
		RaceScene.Start();
		Input.SetKey(KeyCode.LeftArrow, true);
		Loop.Step(1);
		Assert.Equal(1f, controls.steer);
		Assert.True(Turn() < -5);
		Input.SetKey(KeyCode.LeftArrow, false);
		Loop.Step(1);
		Assert.Equal(0f, controls.steer);
		Input.SetKey(KeyCode.RightArrow, true);
		Loop.Step(1);
		Assert.Equal(-1f, controls.steer);
		Assert.True(Turn() > 5);
		Input.SetKey(KeyCode.Space, true);
		Loop.Step(1);
		Assert.True(controls.boost);
		Assert.Equal(1f, controls.accel);
	}

	// The on-screen buttons send their messages to the InputManager, which holds the touch device.
	[Fact]
	public void TouchButtonsSteerAndBoostAndTheBrakeStopsUntilPressedAgain()
	{
		Ship p = RaceScene.Start(DeviceTypee.DT_TOUCH);
		GameObject buttons = GameObject.Find("InputManager");
		Loop.RunSeconds(1f);
		buttons.SendMessage("onBtnLeft");
		Assert.Equal(1f, controls.steer);
		Assert.True(Turn() < -5);
		buttons.SendMessage("onBtnLeftRelease");
		Assert.Equal(0f, controls.steer);
		buttons.SendMessage("onBtnRight");
		Assert.True(Turn() > 5);
		buttons.SendMessage("onBtnRightRelease");
		buttons.SendMessage("onBtnBoostPress");
		Assert.True(controls.boost);
		buttons.SendMessage("onBtnBoostRelease");
		Assert.False(controls.boost);

		Rigidbody body = p.physicShip.GetComponent<Rigidbody>();
		buttons.SendMessage("onBtnBrake");
		buttons.SendMessage("onBtnBrakeRelease");
		Loop.RunSeconds(0.5f);
		Assert.Equal(Vector3.zero, body.velocity);
		buttons.SendMessage("onBtnBrake");
		buttons.SendMessage("onBtnBrakeRelease");
		Assert.False(controls.brake);
		Loop.RunSeconds(0.5f);
		Assert.True(body.velocity.magnitude > 5);
	}

	// The steer follows the sideways tilt; a change within the dead band keeps the steer it had.
	[Fact]
	public void TiltSteersByItsAngleAndTheHudShowsIt()
	{
		RaceScene.Start(DeviceTypee.DT_GYRO);
		Loop.RunSeconds(1f);
		Input.acceleration = new Vector3(0.2f, 0f, 0f);
		Loop.Step(1);
		Assert.Equal(-0.2f, controls.steer, 3);
		Assert.Equal("600", ManagerHUD.instance.gyro.text);
		Assert.True(Turn() > 1);
		Input.acceleration = new Vector3(0.201f, 0f, 0f);
		Loop.Step(1);
		Assert.Equal(-0.2f, controls.steer, 3);
		Input.acceleration = new Vector3(-0.2f, 0f, 0f);
		Loop.Step(1);
		Assert.Equal(0.2f, controls.steer, 3);
		Assert.True(Turn() < -1);
	}
}
