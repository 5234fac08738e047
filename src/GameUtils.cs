/*
 * Provides stateless static helpers for scene code. Most of them walk a Transform hierarchy
 * recursively: they build name tables, search by name or slash-separated path, and apply a layer
 * to every descendant. The rest sort tagged objects by name, change one local position axis, hash
 * animator state names, parse enum names, and reparent or destroy children.
 */
using UnityEngine;
using System;
using System.Collections;

//---------------------------------------------------------
public class GameUtils
{
	//---------------------------------------------------------
	public static GameObject[] FindGameObjectAndSortWithTag(string tag) {

		GameObject[] obj = GameObject.FindGameObjectsWithTag(tag);

		// Uses culture-aware string.Compare on names. Equal-width numbering such as Item01 and
		// Item02 therefore sorts in number order, but Item10 sorts before Item2.
		Array.Sort(obj, (x,y) => string.Compare(x.name, y.name));

		return obj;
	}

	//-------------------------------------------------------------------
	public static Hashtable CreateBoneHashtable(GameObject obj)
	{
		Hashtable table = new Hashtable();
		AppendBoneHashtable(ref table, obj.transform);

		return table;
	}

	//-------------------------------------------------------------------
	public static void AppendBoneHashtable(ref Hashtable table, Transform tr)
	{
		// Hashtable.Add throws on a duplicate key, so every name in the hierarchy, the root
		// included, must be unique.
		table.Add(tr.name, tr);

		for (int i = 0; i < tr.childCount; i++)
		{
			AppendBoneHashtable(ref table, tr.GetChild(i));
		}
	}

	//-------------------------------------------------------------------
	// 再帰的にオブジェクトを検索
	//-------------------------------------------------------------------
	public static Transform FindTransform(string targetName, Transform obj, string path)
	{
		// The path collects slash-separated names from the starting object. A target can therefore
		// be a bare name or a path: starting at Root, its child Arm is tested as Arm and as
		// /Root/Arm.
		if (path == null) path = "";
		path += "/";
		path += obj.name;

		if (obj.name.Equals(targetName) || path.Equals(targetName))
		{
			return obj;
		}
		
		// Depth-first: the first match in child order wins, and null means nothing matched.
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			Transform result = FindTransform(targetName, obj.transform.GetChild(i), path);
			if (result != null) return result;
		}
		
		return null;
	}

	//-------------------------------------------------------------------
	// 指定ボーンのPosition変更
	//-------------------------------------------------------------------
	public static void SetTransformX(ref Transform tr, float x)
	{
		// localPosition returns a copy of the Vector3, so the whole vector is written back after
		// one component changes.
		Vector3 lp = tr.localPosition;
		lp.x = x;
		tr.localPosition = lp;
	}
	public static void SetTransformY(ref Transform tr, float y)
	{
		Vector3 lp = tr.localPosition;
		lp.y = y;
		tr.localPosition = lp;
	}
	public static void SetTransformZ(ref Transform tr, float z)
	{
		Vector3 lp = tr.localPosition;
		lp.z = z;
		tr.localPosition = lp;
	}

	//-------------------------------------------------------------------
	// アニメーション定義をテーブルからロード
	//-------------------------------------------------------------------
	public static int[][] AnimStateLoad(string[][] c_AnimTable) {

		// The result has the same jagged shape as the input, with each name replaced by its
		// Animator.StringToHash value.
		int[][] pnAnimTable = new int[c_AnimTable.Length][];

		for(int i = 0; i < c_AnimTable.Length; i++) {
			pnAnimTable[i] = new int[c_AnimTable[i].Length];

			for(int j = 0; j < c_AnimTable[i].Length; j++) {
				pnAnimTable[i][j] = Animator.StringToHash(c_AnimTable[i][j]);
			}
		}

		return pnAnimTable;
	}

	public static T EnumGet<T>( string p_MemberStr ) {
		// Enum.Parse is case-sensitive and throws when the text names no member of T.
		return (T)System.Enum.Parse(typeof(T), p_MemberStr);
	}

	public static void AttachChild(GameObject parent, GameObject child) {
		// Resets local position, rotation and scale, so the child sits exactly at the parent's
		// origin with no added scaling.
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = Vector3.one;
	}

	public static void RemoveChildAll(GameObject parent) {
		int n = parent.transform.childCount;
		// Walks from the last child so that detaching does not shift the indices still to visit.
		for (int i = (n - 1); i >= 0; i--) {
			GameObject child = parent.transform.GetChild (i).gameObject;
			// Detaching first makes childCount drop at once, because Destroy takes effect only at
			// the end of the frame.
			child.transform.parent = null;
			UnityEngine.Object.Destroy (child.gameObject); 
			child = null;
		}
	}

	//---------------------------------------------------------
	// レイヤー設定
	//---------------------------------------------------------
	public static void LayerSet( GameObject p_Obj, int p_nLayerNo ) {

		p_Obj.layer = p_nLayerNo;
		for(int i = 0; i < p_Obj.transform.childCount; i++)
		{
			LayerSet(p_Obj.transform.GetChild( i ).gameObject, p_nLayerNo);
		}
	}

	public static void LayerSet( GameObject p_Obj, string p_LayerName ) {
		int nLayerNo = LayerMask.NameToLayer(p_LayerName);
		LayerSet( p_Obj, nLayerNo );
	}

	//---------------------------------------------------------
	// スクリーンサイズ
	//---------------------------------------------------------
	public static Vector2 ScreenSize() {

		Vector2 l_Screen;

		// Reads the display's current resolution rather than the game window size.
		Resolution l_Reso = Screen.currentResolution;

		l_Screen.x = l_Reso.width;
		l_Screen.y = Screen.currentResolution.height;

		return l_Screen;

	}


}
