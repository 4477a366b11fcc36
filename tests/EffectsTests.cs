/*
 * Tests of the pooled particle effects, the protection effect with its fading label, and the
 * analytics events. Each test builds or takes a scene, calls a manager, then reads the stub state
 * (IsAlive, positions, label alpha, Analytics.events) to check the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class EffectsTests
{
	/// <summary>
	/// Returns the ParticleSystem of each pool object in pool order, so index i matches the pool
	/// array.
	/// </summary>
	static List<ParticleSystem> Pool(GameObject[] pool)
	{
		return pool.Select(p => p.GetComponent<ParticleSystem>()).ToList();
	}

	[Fact]
	public void EachPoolPlaysAnIdleSystemOrRestartsTheFirst()
	{
		Particles_Manager particles = Scenes.Single().particles_Manager;
		List<ParticleSystem> diamonds = Pool(particles.DiamondParticles);
		for (int i = 0; i < 3; i++)
		{
			particles.PlayDiamondParticle(Vector3.one * i);
			Assert.Equal(i + 1, diamonds.Count(p => p.IsAlive()));
			Assert.Equal(Vector3.one * i, diamonds[i].transform.position);
		}
		// All three diamond systems are alive now, so this fourth call must leave only the first
		// one alive, moved to the new point.
		particles.PlayDiamondParticle(Vector3.up * 9f);
		Assert.Equal(new[] { true, false, false }, diamonds.Select(p => p.IsAlive()));
		Assert.Equal(Vector3.up * 9f, diamonds[0].transform.position);

		List<ParticleSystem> shapes = Pool(particles.ShapeParticles);
		// Color32 (255, 0, 0, 255) converts to (1, 0, 0, 1), so the played system's start colour
		// has green 0.
		particles.PlayShapeParticle(Vector3.up, new Color32(255, 0, 0, 255));
		ParticleSystem played = shapes.Single(p => p.IsAlive());
		Assert.Equal(0f, played.startColor.g);
		Assert.Equal(Vector3.up, played.transform.position);

		List<ParticleSystem> losses = Pool(particles.LoseParticles);
		// Setting every lose system playing first gives the same full-pool case as the fourth
		// diamond call.
		losses.ForEach(p => p.Play());
		particles.PlayLoseParticle(Vector3.up * 5f);
		Assert.Equal(new[] { true, false, false }, losses.Select(p => p.IsAlive()));
		Assert.Equal(Vector3.up * 5f, losses[0].transform.position);
	}

	[Fact]
	public void ProtectionStartsStopsAndFadesItsLabel()
	{
		GameScene scene = Scenes.Single();
		Protection_Manager protection = scene.aiEnemies_Manager.EnemiesAI["100"].referencesManager.protection_Manager;
		protection.StartProtection();
		Assert.True(protection.isProtected && protection.neverDieParticle.IsAlive() && protection.neverDieText.gameObject.activeSelf);
		protection.StopProtection();
		Assert.False(protection.isProtected || protection.neverDieParticle.IsAlive());
		// Five frames into the fade the label alpha must lie strictly between 0 and 1. By eleven
		// frames it is 0 and the label is hidden.
		Engine.RunFrames(5);
		Assert.InRange(protection.neverDieText.color.a, 0.01f, 0.99f);
		Engine.RunFrames(6);
		Assert.Equal(0f, protection.neverDieText.color.a);
		Assert.False(protection.neverDieText.gameObject.activeSelf);

		Protection_Manager inactive = scene.player.protection_Manager;
		inactive.StartProtection();
		inactive.StopProtection();
		Engine.RunFrames(11);
		Assert.True(inactive.neverDieText.gameObject.activeSelf);
		Assert.Equal(1f, inactive.neverDieText.color.a);
	}

	[Fact]
	public void EachAnalyticsEventGoesOutWithItsNameAndParameters()
	{
		// The whole static Analytics.events list is compared below, so any event left over would
		// fail the test; Reset comes first.
		Engine.Reset();
		CustomEventsManager.Send_RateGameOverButton(true);
		CustomEventsManager.Send_RatePopUpPanel(PopUpRatePanelState.LATER, false);
		CustomEventsManager.Send_VideoRevive(false);
		CustomEventsManager.Send_VideoConsumables(3, true);
		CustomEventsManager.Send_PopUpVideoRevive(true, false);
		CustomEventsManager.Send_PopUpVideoConsumables(false, true);
		CustomEventsManager.Send_PlayOnline();
		CustomEventsManager.Send_PlayOffline();
		CustomEventsManager.Send_ShareGameOverButton(true);
		CustomEventsManager.Test();
		// Turns each event into its name, followed by (key=value,...) in dictionary order when it
		// has parameters. Bools print as True or False.
		string[] sent = Analytics.events.Select(e => e.Key + (e.Value == null ? string.Empty : "(" + string.Join(",", e.Value.Select(p => p.Key + "=" + p.Value)) + ")")).ToArray();
		Assert.Equal(new[]
		{
			"Rate_GameOverButton(isMulti=True)", "Rate_PopUpPanel(state=LATER,isMulti=False)", "Video_Revive(isMulti=False)",
			"Video_Consumables(amount=3,isMulti=True)", "PopUp_VideoRevive(accepted=True,isMulti=False)",
			"PopUp_VideoConsumables(accepted=False,isMulti=True)", "Send_PlayOnline", "Send_PlayOffline",
			"Send_ShareGameOverButton(isMulti=True)", "gameOver(potions=5,coins=100,activeWeapon=Weapon_102)"
		}, sent);
	}
}
