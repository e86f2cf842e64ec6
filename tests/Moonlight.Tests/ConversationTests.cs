/// <summary>
/// Checks the conversation level through typed commands: the first message typing out with only its
/// speaker's portrait shown, a key completing a message and the next starting the following one,
/// and the fade and load of Platformer after the last key, with or without blending.
/// </summary>
public class ConversationTests
{
	static ConvSystem Conv => Game.Get<ConvSystem>("Dialogue");
	static string Text => Game.Get<TextMesh>("Text").text;
	static readonly string[] ToTheLastKey = { "press x", "wait 0.1", "press x", "press x", "wait 0.1", "press x", "press x", "wait 0.1", "press x" };

	[Fact]
	public void TheDialogueTypesItselfOutWithItsTalkersPortrait()
	{
		// wait 0.6 runs 30 frames, after which the first 10 characters are expected on screen.
		Game.Start("Conversation", "wait 0.6");
		Assert.Equal(Conv.messages[0].Text.Substring(0, 10), Text);
		Assert.NotNull(Game.Find("Talker0"));
		Assert.Null(Game.Find("Talker1"));
		Game.Do("wait 2", "press x", "wait 2");
		Assert.Equal(Conv.messages[1].Text, Text);
		Assert.Null(Game.Find("Talker0"));
		Assert.NotNull(Game.Find("Talker1"));
	}

	[Fact]
	public void AKeyShowsTheWholeMessageThenStartsTheNext()
	{
		Game.Start("Conversation", "wait 0.2", "press x");
		Assert.Equal(Conv.messages[0].Text, Text);
		Game.Do("wait 0.1", "press x");
		Assert.Equal(Conv.messages[1].Text.Substring(0, 1), Text);
	}

	[Fact]
	public void AKeyAfterTheLastMessageFadesInThenLoadsTheNextLevel()
	{
		Game.Start("Conversation", ToTheLastKey);
		Game.Do("wait 0.5");
		// wait 0.5 is 25 frames; by then the black screen is expected half faded, within 0.03.
		Assert.Equal(0.5f, Game.Get<Renderer>("Black").material.color.a, 0.03f);
		Assert.Equal(0, Application.loadedLevel);
		Game.Do("wait 0.8");
		Assert.Equal(1, Game.Loads("Platformer"));
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void WithoutBlendingTheNextLevelLoadsAtOnce()
	{
		Game.Start("Conversation");
		Conv.blendBeforeChange = false;
		Game.Do(ToTheLastKey);
		Game.Do("press x");
		Assert.Equal(1, Application.loadedLevel);
	}
}
