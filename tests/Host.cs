using System;
using System.Diagnostics;
using System.IO;

/// <summary>Plays an input script through the host (example) as a player would, in a process of its own.</summary>
static class Host
{
	public static readonly string Root = FindRoot();

	static string FindRoot()
	{
		string a_Dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(a_Dir, "Game.slnx"))) a_Dir = Path.GetDirectoryName(a_Dir);
		return a_Dir;
	}

	/// <summary>Runs SCRIPT from a fresh PlayerPrefs file (or the one given) and returns all it printed.</summary>
	public static string Play(string p_Script, string p_Prefs = null, params (string, string)[] p_Env)
	{
		string a_Script = Path.GetTempFileName();
		File.WriteAllText(a_Script, p_Script.Replace("; ", "\n"));
		if (p_Prefs == null) { p_Prefs = Path.GetTempFileName(); File.Delete(p_Prefs); }
		var a_Info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "example.dll")}\" \"{a_Script}\"")
		{
			WorkingDirectory = Root, RedirectStandardOutput = true, RedirectStandardError = true,
		};
		a_Info.Environment["UNITY_PREFS"] = p_Prefs;
		a_Info.Environment["UNITY_SEED"] = "1";
		foreach (var (a_Key, a_Value) in p_Env) a_Info.Environment[a_Key] = a_Value;
		using (Process a_Process = Process.Start(a_Info))
		{
			var a_Err = a_Process.StandardError.ReadToEndAsync();
			string a_Out = a_Process.StandardOutput.ReadToEnd();
			a_Process.WaitForExit();
			File.Delete(a_Script);
			return a_Out + a_Err.Result;
		}
	}
}
