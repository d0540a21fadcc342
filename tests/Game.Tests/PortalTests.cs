using System.Linq;
using UnityEngine;
using Xunit;

/// Portals: a ship fast enough (or with the portal bonus) is taken through to the other
/// portal; the HUD shows it; portals open and close.
public class PortalTests : GameTest
{
	static Portal entry => Track.instance.portals.First(p => p.entrance);

	struct Seen { public bool through, green, red, opened; }

	// Drives the first lap until the entry portal is no longer the player's (hidden, or taken).
	static Seen FirstLap()
	{
		Ship p = World.instance.player;
		var seen = new Seen();
		bool shown = false;
		Assert.True(Loop.RunUntil(() =>
		{
			Player.Steer();
			UISprite hud = ManagerHUD.instance.portal;
			if (p.portalEnabled && hud.enabled)
			{
				shown = true;
				seen.green |= hud.color.Equals(Color.green);
				seen.red |= hud.color.Equals(Color.red);
			}
			seen.opened |= entry.activated && entry.visual.activeSelf;
			seen.through |= Vector3.Distance(p.getPosition(), entry.other.outTransform.position) < 5f;
			return shown && !p.portalEnabled;
		}, 20f));
		return seen;
	}

	[Fact]
	public void ABoostedShipIsTakenThroughToTheOtherPortal()
	{
		RaceScene.Start();
		AudioClip[] clips = ManagerSound.instance.sounds;
		clips[(int)SoundType.SFX_PORTAIL] = new AudioClip();
		clips[(int)SoundType.SFX_RECEPTION] = new AudioClip();
		Seen seen = FirstLap();
		Assert.True(seen.through && seen.green && seen.opened);
		// The portal's sound is heard, not cut by the landing's that follows it.
		Assert.Contains(clips[(int)SoundType.SFX_PORTAIL], ManagerSound.instance.effects.oneShots);
		Assert.Contains(clips[(int)SoundType.SFX_RECEPTION], ManagerSound.instance.effects.oneShots);
		Loop.Step(1);
		Assert.False(entry.visual.activeSelf);
		Assert.True(entry.volumetriqueRouge.activeSelf);
		Assert.False(ManagerHUD.instance.portal.enabled);
	}

	[Fact]
	public void ASlowShipIsRefused()
	{
		RaceScene.Start();
		ManagerGame.instance.useBooster = false;
		Seen seen = FirstLap();
		Assert.True(seen.red);
		Assert.False(seen.through || seen.green || seen.opened);
	}

	// The bonus, bought in the shop with coins, opens the portal at any speed.
	[Fact]
	public void TheBoughtPortalBonusTakesASlowShipThrough()
	{
		RaceScene.Start(inMenu: () =>
		{
			ManagerInApp.instance.addMoney(ManagerInApp.instance.getShopItem(ShopItm.BONUS_PORTAL_ALWAYS).price);
			ManagerInApp.instance.buy(ShopItm.BONUS_PORTAL_ALWAYS);
		});
		ManagerGame.instance.useBooster = false;
		Seen seen = FirstLap();
		Assert.True(seen.through);
		Assert.False(seen.red);
	}

	// A computer ship needs to have been over portal speed in the last 1.5 seconds.
	[Fact]
	public void AComputerShipPassesOnlySoonAfterPortalSpeed()
	{
		RaceScene.Start();
		Ship ai = World.instance.ships.First(s => !s.isPlayer);
		Collider body = ai.physicShip.GetComponent<Collider>();
		Vector3 exit = entry.other.outTransform.position;
		ai.lastTimeSpeedForPortal = Timer.getTime() - 1.6f;
		entry.OnTriggerEnter(body);
		Loop.Step(2);
		Assert.True(Vector3.Distance(ai.getPosition(), exit) > 50f);
		ai.lastTimeSpeedForPortal = Timer.getTime() - 1.4f;
		entry.OnTriggerEnter(body);
		Loop.Step(2);
		Assert.True(Vector3.Distance(ai.getPosition(), exit) < 5f);
	}
}
