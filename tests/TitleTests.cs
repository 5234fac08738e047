/*
 * Plays the title scene's jobs through Host.Play scripts, sometimes starting from a prefs file
 * written for the test. Each test then checks the printed log of music, sprite names, label texts
 * and prefs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The title jobs (T1-T9 but T7) played through the host, the scene layout and the title prefabs.</summary>
public class TitleTests
{
	[Fact]
	public void BootRestoresPrefsDrawsRecordsAndPlaysTitleMusic()
	{
		string a_Prefs = Path.GetTempFileName();
		// Each prefs line holds a name, a type and a value separated by tabs; Vibration and
		// Language are left out, so their defaults show.
		File.WriteAllText(a_Prefs, "Volume\tstring\t0\nLongDistance_EJ\tint\t1234\n");
		string a_Out = Host.Play("wait 4; show; prefs", a_Prefs);
		Assert.Contains("AudioSource.Play: bgm_title", a_Out);
		Assert.Contains("spriteName=btn_vol_off", a_Out);
		Assert.Contains("spriteName=btn_vib_on", a_Out);
		// The stored distance 1234 is drawn as digit sprites, one per digit, so num_m01 and
		// num_m04 both appear.
		Assert.Contains("n1  UISprite.spriteName=num_m01", a_Out);
		Assert.Contains("n4  UISprite.spriteName=num_m04", a_Out);
		Assert.Contains("Language = 1", a_Out);
	}

	[Fact]
	public void OptionsToggleVolumeVibrationAndLanguage()
	{
		// Starting from fresh prefs, one tap on each option switches it to 0.
		string a_Out = Host.Play("wait 4; tap btn_option; wait 1.5; tap btn_vol; tap btn_vib; tap btn_lang; show btn_vol; prefs");
		Assert.Contains("spriteName=btn_vol_off", a_Out);
		Assert.Contains("Volume = 0", a_Out);
		Assert.Contains("Vibration = 0", a_Out);
		Assert.Contains("Language = 0", a_Out);
	}

	[Fact]
	public void ModeButtonCountsThePlayAndLoadsTheGame()
	{
		// The 13 frames give the game scene time to load, after which the title scene is no longer
		// active.
		string a_Out = Host.Play("wait 4; tap btn_start; wait 1.5; tap btn_mode_battle; frames 13; prefs; show scn_title");
		Assert.Contains("AudioSource.Play: bgm_select", a_Out);
		Assert.Contains("PlayCount_BP = 1", a_Out);
		Assert.Contains("show scn_title: no such active object", a_Out);
	}

	[Fact]
	public void ProfileEditsLabelsAndPrefsAndResetsAnInvalidMonth()
	{
		// The month is typed as 13 and the day as 25; the second name edit opens with the first
		// name, Alice, already filled in.
		string a_Out = Host.Play("wait 4; tap btn_edit; wait 1.5; tap btn_name; type Alice; wait 1; tap btn_birthday; type 13; wait 1; type 25; wait 1; tap btn_name; type Bob; wait 1; show; prefs");
		Assert.Contains("username_label  UILabel.text=\"Bob\"", a_Out);
		Assert.Contains("userName  UILabel.text=\"Bob\"", a_Out);
		// a second edit opens the same text keyboard
		Assert.Contains("TouchScreenKeyboard.Open: \"Alice\" Default", a_Out);
		// An invalid month is reset to 1 while the valid day is kept.
		Assert.Contains("BirthDay_Month = 1", a_Out);
		Assert.Contains("BirthDay_Day = 25", a_Out);
	}

	[Fact]
	public void RecordsShowStoredStatisticsAndSwitchPage()
	{
		string a_Prefs = Path.GetTempFileName();
		File.WriteAllText(a_Prefs, "PlayCount_EJ\tint\t3\nMiss_Gap_BP\tint\t12\n");
		// The page button switches the icon from the Endless Journey one to the other mode's.
		string a_Out = Host.Play("wait 4; tap btn_trophy; wait 1.5; show wnd_record(Clone)/sgn_icon; tap btn_page; show wnd_record(Clone)/sgn_icon; show scrollView_BP/misscatchbar_total_label_BP", a_Prefs);
		Assert.Contains("sgn_icon  UISprite.spriteName=endressicon", a_Out);
		Assert.Contains("sgn_icon  UISprite.spriteName=braicon", a_Out);
		// the other mode's missed catches are loaded too
		Assert.Contains("misscatchbar_total_label_BP  UILabel.text=\"12\"", a_Out);
	}

	[Fact]
	public void HelpHasSixPagesThatWrap()
	{
		// Going left from page 1 wraps to page 6, and two taps right then go 6 to 1 to 2.
		string a_Out = Host.Play("wait 4; tap btn_help; wait 1.5; tap btn_next_l; show wnd_help(Clone); tap btn_next_r; tap btn_next_r; show wnd_help(Clone)");
		Assert.Contains("spriteName=window_help6", a_Out);
		Assert.Contains("spriteName=window_help2", a_Out);
	}

	[Fact]
	public void HmButtonOpensTheStorePage()
	{
		Assert.Contains("Application.OpenURL: https://", Host.Play("wait 4; tap btn_hm; wait 1.5"));
	}

	[Fact]
	public void HmButtonOpensThePrivacyPolicyInsteadForSmartPass()
	{
		Environment.SetEnvironmentVariable("UNITY_PREFS", Path.GetTempFileName());
		// The flag is static, so the finally block sets it back for the tests that follow.
		def.c_bAUSmartPass = true;
		try
		{
			GameSceneTests.Clear();
			EngineHost.LoadScene("scn_title");
			foreach (string a_Line in new[] { "wait 4", "tap btn_hm", "wait 1.5" }) EngineHost.Command(a_Line);
			Assert.True(GameObject.Find("wnd_privacypolicy(Clone)") != null);
		}
		finally
		{
			def.c_bAUSmartPass = false;
			EngineHost.Reset();
		}
	}

	[Fact]
	public void BackButtonClosesTheWindowAndBringsTheMusicBack()
	{
		string a_Out = Host.Play("wait 4; tap btn_ranking; wait 1.5; tap infobar_ranking/root/btn_back; wait 1.5; show wnd_ranking(Clone)");
		Assert.Contains("AudioSource.Play: bgm_ranking", a_Out);
		// Once the ranking window closes, the title music plays again and the window is no longer
		// active.
		Assert.EndsWith("AudioSource.Play: bgm_title (loop)\n> show wnd_ranking(Clone)\nhost: show wnd_ranking(Clone): no such active object\n", a_Out.Replace("\r", ""));
	}
}
