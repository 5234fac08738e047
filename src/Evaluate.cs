/*
 * Turns a rank into an index into the evaluation texts and reads the matching text. Score_BP
 * stores the index in a shared static. EvaluateText_Get then uses it, along with the current game
 * mode and lowercased language, to pick a string from the evaluateData JSON resource, so Score_BP
 * must run first for the rank to count.
 */
using UnityEngine;

public class Evaluate {
	public static int s_nEvaluate_Score;

	public Evaluate() {
	}

	private void Start() {
		s_nEvaluate_Score = 0;
	}

	public static string EvaluateText_Get() {
		TextAsset textAsset = Resources.Load("Texts/evaluateData") as TextAsset;
		JSONObject json = new JSONObject(textAsset.ToString());
		string gameMode = def.GameMode_GetString();
		string language = def.Language_GetString().ToLower();
		return json[gameMode][s_nEvaluate_Score][language].str;
	}

	/// <summary>
	/// Ranks above 100 or below 1 match no band and keep the previous index; for example, rank 45
	/// gives 5 and rank 3 gives 10.
	/// </summary>
	public static void Score_BP(int p_nRank) {
		if (p_nRank <= 100 && p_nRank > 90) {
			s_nEvaluate_Score = 0;
		} else if (p_nRank <= 90 && p_nRank >= 81) {
			s_nEvaluate_Score = 1;
		}

		if (p_nRank <= 80 && p_nRank >= 71) {
			s_nEvaluate_Score = 2;
		}

		if (p_nRank <= 70 && p_nRank >= 61) {
			s_nEvaluate_Score = 3;
		}

		if (p_nRank <= 60 && p_nRank >= 51) {
			s_nEvaluate_Score = 4;
		}

		if (p_nRank <= 50 && p_nRank >= 41) {
			s_nEvaluate_Score = 5;
		}

		if (p_nRank <= 40 && p_nRank >= 31) {
			s_nEvaluate_Score = 6;
		}

		if (p_nRank <= 30 && p_nRank >= 21) {
			s_nEvaluate_Score = 7;
		}

		if (p_nRank <= 20 && p_nRank >= 11) {
			s_nEvaluate_Score = 8;
		}

		if (p_nRank <= 10 && p_nRank >= 6) {
			s_nEvaluate_Score = 9;
		}

		if (p_nRank <= 5 && p_nRank > 1) {
			s_nEvaluate_Score = 10;
		}

		if (p_nRank == 1) {
			s_nEvaluate_Score = 11;
		}
	}
}
