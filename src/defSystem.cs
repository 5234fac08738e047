using UnityEngine;

public class defSystem : MonoBehaviour
{
	// ↓シーン関連
	public enum Scene {
		NULL = 0,
		BOOT,
		TITLE,
		SELECT,
		GAME,
		TEST,
	};
	/// <summary>
	/// Indexed by Scene; both must keep the same order and count.
	/// </summary>
	public static string[]	c_SceneFileName		= { // シーンの名前　サマリー
		"Null",		//  Null
		"scn_Boot",	//	ユーザーに見えないBoot
		"scn_Title",//	Title
		"scn_Select",//	Select
		"scn_Game",	//  Game
		"scn_Test",
	};
	// シーンファイルの名前

	//文字列関連↓
	public static string	c_PrefabPath = "Prefabs/";
	public static string	c_TextsPath = "Texts/";
	public static string	c_TexturesPath = "Textures/";
};
