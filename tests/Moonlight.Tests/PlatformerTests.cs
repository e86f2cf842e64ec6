/// <summary>
/// Checks the platformer level through typed commands: the start key, gravity and landing, turning
/// and jumping, taking the three pieces into their slots, the gate and the fade into TopDown, and
/// the reloads that follow pieces taken out of order or a death on the spikes.
/// </summary>
public class PlatformerTests
{
	static Platformer Runner => Platformer.main;

	[Fact]
	public void NothingMovesUntilAKey()
	{
		// wait 1 runs 50 frames without a key, and the runner is expected still at its built
		// position (0, 1.5).
		Game.Start("Platformer", "wait 1");
		Assert.Equal(new Vector2(0, 1.5f), Game.At("Character"));
		Game.Do("press x");
		Assert.Equal(50, Game.Get<ParticleSystem>("Burst").particleCount);
		Assert.True(Runner.defPart.enableEmission);
		Assert.False(Runner.pressAny.enabled);
	}

	[Fact]
	public void TheRunnerFallsLandsRunsTurnsJumpsAndFallsOffTheEdge()
	{
		Game.Start("Platformer", "press x", "press Space");
		Assert.True(Runner.veloc.y < 0);
		Game.Do("wait 1.5");
		Assert.False(Runner.enableGravity);
		Assert.Equal(new Vector2(-Runner.moveSpeed, 0), Runner.veloc);
		Game.Do("press RightArrow", "press Space", "wait 0.5");
		Assert.Equal("Right", Runner.spr.sprite.name);
		Assert.True(Game.At("Character").y > 3);
		Game.Do("press Space");
		Assert.True(Runner.veloc.y < Runner.jumpForce - 1);
		Game.Do("wait 16");
		Assert.True(Game.At("Character").y < -20);
		// The tolerance is one frame's change of speed under gravity, gravityF times 0.02.
		Assert.Equal(-Runner.maxGravity, Runner.veloc.y, Runner.gravityF * Time.deltaTime);
	}

	[Fact]
	public void PiecesAreTakenInOrderAndAllThreeOpenTheGate()
	{
		Game.Start("Platformer", "press x", "wait 3");
		Assert.Null(Game.Find("Piece2"));
		// Taking a piece puts a clone of its icon prefab, named with Instantiate's (Clone) suffix,
		// on its slot.
		Assert.Equal(Game.At("Slot2"), Game.At("Icon2(Clone)"));
		Assert.Null(Game.Find("Gate"));
		Game.Do("press RightArrow", "wait 7");
		Assert.Equal(Game.At("Slot3"), Game.At("Icon3(Clone)"));
		Assert.NotNull(Game.Find("Gate"));
		Assert.True(Runner.CheckPieceAccuracy());
	}

	[Fact]
	public void TheGateFadesInThenLoadsTheNextLevel()
	{
		Game.Start("Platformer", "press x", "wait 3", "press RightArrow", "wait 9.5");
		Assert.True(Game.Get<Renderer>("Black").material.color.a > 0);
		Game.Do("wait 2");
		Assert.Equal(1, Game.Loads("TopDown"));
	}

	[Fact]
	public void PiecesOutOfOrderReloadTheLevel()
	{
		Game.Start("Platformer", "press x", "press RightArrow", "wait 3", "press RightArrow", "wait 7", "press RightArrow", "wait 11");
		// Expects a printed False directly followed by the reload message that Engine.Load writes.
		Assert.Contains("False\nLoaded level Platformer", Game.Printed);
		Assert.NotNull(Game.Find("Piece1"));
	}

	[Fact]
	public void TheSpikesKillTheRunnerAndTheLevelReloadsEvenWithAllPiecesInOrder()
	{
		Game.Start("Platformer", "press x", "wait 6");
		Assert.False(Runner.spr.enabled);
		Assert.Equal(100, Game.Get<ParticleSystem>("Burst").particleCount);
		Assert.True(Game.Get<Renderer>("Black").material.color.a > 0);
		Game.Do("wait 2");
		Assert.Equal(2, Game.Loads("Platformer"));
		Game.Do("press x", "wait 3", "press RightArrow", "wait 7", "press RightArrow", "wait 12.5");
		// Three loads in all: the first, the reload after the spikes and one more after this
		// second run.
		Assert.Equal(3, Game.Loads("Platformer"));
	}
}
