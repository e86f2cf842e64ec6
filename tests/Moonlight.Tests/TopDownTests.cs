/// <summary>
/// Checks the top-down level by holding axes for set times: walking with the camera and HUD
/// following, filling the three-slot bag, dropping an item by clicking its icon, the guard's patrol
/// and the ghost's chase, damage and game over, rank items and the exit. Positions in the asserts
/// follow from the speed of 3 units a second that the builder sets, times the seconds held, so 0.5
/// s moves 1.5 units.
/// </summary>
public class TopDownTests
{
	static TopDown Player => TopDown.main;
	static object Param(string name, string parameter) => Game.Get<Animator>(name).parameters[parameter];

	[Fact]
	public void TheCharacterWalksAndTheCameraFollowsWithTheHud()
	{
		Game.Start("TopDown", "hold Vertical 1 0.5");
		Assert.Equal(1.5f, Game.At("Character").y, 0.01f);
		Assert.Equal(1, Param("Character", "Direction"));
		Game.Do("hold Horizontal -1 0.5");
		Assert.Equal(-1.5f, Game.At("Character").x, 0.01f);
		Assert.Equal(4, Param("Character", "Direction"));
		Assert.Equal(true, Param("Character", "Walking"));
		Game.Do("wait 0.1");
		Assert.Equal(false, Param("Character", "Walking"));
		Assert.Equal(Vector2.zero, Game.At("Camera"));
		Game.Do("hold Horizontal 1 2");
		Assert.True(Game.At("Camera").x > 1);
		// Slot1 was built at x -6 while the camera was at 0, so it stays 6 units to the camera's
		// left.
		Assert.Equal(Game.At("Camera").x - 6, Game.At("Slot1").x, 0.01f);
	}

	[Fact]
	public void ItemsGoIntoTheBagUntilItIsFull()
	{
		Game.Start("TopDown", "hold Horizontal 1 3");
		// Walking 9 units right passes Key at 2, Gem at 4 and Key2 at 6, filling the three slots,
		// so Gem2 at 8 stays in the level.
		Assert.Equal(new[] { 1, 2, 1 }, Player.items);
		Assert.Null(Game.Find("Key"));
		Assert.Equal(Game.At("Slot2"), Game.At("GemIcon(Clone)"));
		Assert.NotNull(Game.Find("NoMore"));
		Assert.NotNull(Game.Find("Gem2"));
		Game.Do("wait 3");
		Assert.Null(Game.Find("NoMore"));
	}

	[Fact]
	public void ClickingAnIconDropsItsItemBesideTheCharacterUnlessTheGameIsOver()
	{
		Game.Start("TopDown", "hold Horizontal 1 1", "click KeyIcon(Clone)");
		Assert.Empty(Player.items);
		Assert.Null(Game.Find("KeyIcon(Clone)"));
		var away = Game.At("Key(Clone)") - Game.At("Character");
		Assert.Equal(2, Math.Max(Math.Abs(away.x), Math.Abs(away.y)), 0.01f);
		// The drop lies 2 units away either along an axis (sum 2) or on a diagonal corner (sum 4).
		Assert.Contains(Math.Abs(away.x) + Math.Abs(away.y), new[] { 2f, 4f });
		Game.Start("TopDown", "hold Horizontal 1 1");
		Player.GameOver();
		Game.Do("click KeyIcon(Clone)");
		Assert.Single(Player.items);
	}

	[Fact]
	public void TheGuardPatrolsAndTheGhostFollowsAttacksAndGivesUp()
	{
		Game.Start("TopDown", "wait 1.1");
		Assert.Equal(1, Game.Get<TVEnemy>("Guard").curPoint);
		Assert.Equal(2, Param("Guard", "Direction"));
		Game.Do("wait 2", "gizmos");
		Assert.Equal(0, Game.Get<TVEnemy>("Guard").curPoint);
		Assert.Equal(4, Param("Guard", "Direction"));
		Assert.Contains("Gizmos: line from (-2, 3) to (-6, 3)", Game.Printed);
		// This leaves the character near (6.6, -6), about 3.9 units from the ghost's start at (10,
		// -8), inside its following distance of 4.
		Game.Do("hold Vertical -1 2", "hold Horizontal 1 2.2");
		Assert.Equal(true, Param("Ghost", "Walking"));
		Assert.True(Game.At("Ghost").x < 10);
		Game.Do("wait 0.5");
		Assert.Equal(true, Param("Ghost", "Attack"));
		Game.Do("hold Horizontal -1 2");
		var left = Game.At("Ghost");
		Game.Do("wait 2");
		Assert.Equal(false, Param("Ghost", "Walking"));
		Assert.Equal(left, Game.At("Ghost"));
	}

	[Fact]
	public void AnEnemyHurtsTheCharacterUnlessProtectedAndTheLastLifeEndsTheGame()
	{
		Game.Start("TopDown", "hold Vertical 1 1", "hold Horizontal -1 1.33");
		Assert.Equal(2, Player.lives);
		Assert.False(Game.Get<Renderer>("Heart3").enabled);
		Assert.True(Game.Get<ParticleSystem>("Guard").particleCount >= 50);
		Assert.True(Game.At("Character").x > -3.5f);
		Assert.Equal(true, Param("Character", "Damaged"));
		Game.Do("wait 1");
		Assert.Equal(2, Player.lives);
		Game.Do("wait 9");
		Assert.True(Player.over);
		Game.Do("wait 3");
		Assert.Equal(2, Game.Loads("TopDown"));
	}

	[Fact]
	public void RankItemsInOrderRaiseTheRank()
	{
		// Down to y -3, then 0.67 s left to x near -2, onto Rank2 at (-2, -3).
		Game.Start("TopDown", "hold Vertical -1 1", "hold Horizontal -1 0.67");
		Assert.Equal(2, Player.curRank);
		Player.countDown = 0;
		Game.Do("hold Vertical -1 1", "hold Horizontal -1 0.5");
		Assert.Equal(3, Player.curRank);
		Assert.Equal(Player.countDelay, Player.countDown);
		Assert.False(Player.over);
	}

	[Fact]
	public void AWrongRankEndsTheGame()
	{
		// Straight down to y -6 misses Rank2 at x -2, then left to x -3 reaches Rank3 at (-3, -6)
		// first.
		Game.Start("TopDown", "hold Vertical -1 2", "hold Horizontal -1 1");
		Assert.True(Player.over);
		Game.Do("wait 2");
		Assert.Equal(2, Game.Loads("TopDown"));
	}

	[Fact]
	public void TheExitWithTheNeededItemsClearsTheLevel()
	{
		// Right 4.5 units picks up Key at 2 and Gem at 4, then down 3 units reaches Exit at (4,
		// -3), which needs items 1 and 2.
		Game.Start("TopDown", "hold Horizontal 1 1.5", "hold Vertical -1 1");
		Assert.True(Game.Get<Renderer>("Black").material.color.a > 0);
		Assert.Equal(2, Application.loadedLevel);
		Game.Do("wait 2");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void TheExitDoesNothingWithoutTheItemsAndLoadsAtOnceWithoutBlending()
	{
		Game.Start("TopDown", "hold Vertical -1 1", "hold Horizontal 1 1.5", "wait 3");
		// Black is built inactive and Find skips inactive objects, so a null here means no fade
		// began.
		Assert.Null(Game.Find("Black"));
		Assert.Equal(2, Application.loadedLevel);
		Game.Start("TopDown", "hold Horizontal 1 1.5");
		Player.blendd = false;
		Game.Do("hold Vertical -1 1");
		Assert.Equal(0, Application.loadedLevel);
	}
}
