// Starts the engine stand-in's host on the Init level, with the data folder given (default data/player).
public static class Program {
	public static void Main (string[] args) {
		UnityEngine.Player.Main(args.Length > 0 ? args[0] : "data/player");
	}
}
