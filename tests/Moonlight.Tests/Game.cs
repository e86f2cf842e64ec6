[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives a level through examples/Play as the player's typed commands do, and keeps what it printed.
static class Game
{
	/// <summary>
	/// Console output is process-wide, which is why test parallelization is off for the assembly.
	/// </summary>
	static StringWriter printed;
	public static string Printed => printed.ToString();

	public static void Start(string level, params string[] commands)
	{
		// A fresh writer per Start makes Printed and Loads cover only this run, including the load
		// Start itself causes.
		Console.SetOut(printed = new StringWriter());
		Play.Start(level);
		Do(commands);
	}

	public static void Do(params string[] commands)
	{
		foreach (var c in commands)
			Play.Do(c);
	}

	/// <summary>
	/// Split gives one more piece than there are matches. Two "Loaded level X" lines give 3 pieces,
	/// so the result is 2.
	/// </summary>
	public static int Loads(string level) => Printed.Split("Loaded level " + level).Length - 1;
	public static GameObject Find(string name) => GameObject.Find(name);
	public static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();
	public static Vector2 At(string name) => Find(name).transform.position;
}
