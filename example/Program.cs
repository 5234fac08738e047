// The host's part: loads the first scene (scn_title) and plays the input script named on the command line.
public static class Program
{
	public static int Main(string[] args) { return UnityEngine.EngineHost.Run(args); }
}
