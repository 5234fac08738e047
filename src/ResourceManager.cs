using UnityEngine;
using System;
using System.Collections;
using LitJson;

/// <summary>
/// Static caches that live for the whole app; each eGroup maps prefab names to loaded prefabs so
/// that a group can be released in one go.
/// </summary>
public class ResourceManager : MonoBehaviour
{
	public enum eGroup
	{
		GUI,
		MONSTER,
		EFFECT,
		EXTERNAL,
	}

	// リソース管理グループ
	private static Hashtable s_ResourceGroup = new Hashtable();

	// 文字列テーブルのパス
	static private string c_StringTablePath = "Texts/Strings";

	// 文字列テーブル
	static private JsonData s_StringTable;

	private void Start()
	{
		// アプリケーションの寿命を管理するタイプのマネージャなので DontDestroy を付加しておく
		DontDestroyOnLoad( gameObject );
	}

	private void Update()
	{
	}

	/// <summary>
	/// リソース管理グループのハッシュテーブルを取得
	/// </summary>
	static private Hashtable GroupHashtableGet( eGroup groupNo )
	{
		Hashtable groupHash;
		// The table for a group is created on first access, so every lookup returns a usable
		// table, even for a group that was never loaded.
		if ( s_ResourceGroup.ContainsKey(groupNo))
		{
			groupHash = (Hashtable)s_ResourceGroup[groupNo];
		}
		else
		{
			groupHash = new Hashtable();
			s_ResourceGroup.Add(groupNo,groupHash);
		}
		return groupHash;
	}

	/// <summary>
	/// プレファブの呼び出し
	/// </summary>
	static public GameObject PrefabLoad(string prefabName, eGroup groupNo)
	{
		Hashtable groupHash = GroupHashtableGet(groupNo);
		GameObject prefab;
		// Caching is keyed by name, so the same name always returns the first result, even if that
		// result was null.
		if ( groupHash.ContainsKey( prefabName ) )
		{
			// すでにロードされている
			prefab = (GameObject)groupHash[prefabName];
		}
		else
		{
			// ロードされていないのでResources からロードして、ハッシュに追加
			prefab = (GameObject)Resources.Load( prefabName, typeof(GameObject) );
			// A failed Resources.Load still stores its null under the name, so later calls skip
			// the reload and keep returning null.
			groupHash.Add( prefabName, prefab );
		}
		return prefab;
	}
	
	/// <summary>
	/// プレファブの呼び出しとInstantiate
	/// </summary>
	static public GameObject PrefabLoadAndInstantiate(string prefabName, eGroup groupNo,Vector3 pos = default(Vector3))
	{
		GameObject prefab = PrefabLoad(prefabName,groupNo);
		// Instantiated at the origin and then placed through localPosition, so pos reads as local
		// to any parent set later.
		GameObject instance = GameObject.Instantiate(prefab,Vector3.zero, Quaternion.identity) as GameObject;
		instance.transform.localPosition = pos;
		return instance;
	}

	/// <summary>
	/// プレファブの開放
	/// </summary>
	static public void PrefabDelete(string prefabName,eGroup groupNo)
	{
		Hashtable groupHash = GroupHashtableGet(groupNo);
		// 指定の名前のプレファブが見つかったら
		if ( groupHash.ContainsKey( prefabName ) )
		{
			GameObject  prefab = (GameObject)groupHash[prefabName];
			// The cache entry is dropped after the asset is destroyed; a later PrefabLoad of this
			// name reloads from Resources. A prefab is unloaded as an unused asset, since
			// UnloadAsset takes no GameObject.
			GameObject.DestroyImmediate(prefab);
			Resources.UnloadUnusedAssets();
			groupHash.Remove(prefabName);
		}
	}

	/// <summary>
	/// プレファブの開放
	/// </summary>
	static public void PrefabDelete( GameObject prefab )
	{
		foreach(Hashtable groupHash in s_ResourceGroup.Values)
		{
			if ( groupHash.ContainsValue(prefab) )
			{
				GameObject.DestroyImmediate(prefab);
				Resources.UnloadUnusedAssets();
				// The table is keyed by name, so the entry is removed under the name that holds
				// the prefab.
				foreach(DictionaryEntry a_Entry in groupHash)
				{
					if ( a_Entry.Value == (object)prefab )
					{
						groupHash.Remove(a_Entry.Key);
						break;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// プレファブの開放
	/// </summary>
	static public void PrefabDeleteGroup(eGroup groupNo)
	{
		Hashtable groupHash = GroupHashtableGet(groupNo);

		// The values are copied first because the table is changed inside the loop. Remove is
		// passed a value rather than a name key.
		foreach(GameObject prefab in new ArrayList(groupHash.Values))
		{
			groupHash.Remove(prefab);
			GameObject.DestroyImmediate(prefab);
		}
		// Dropping the group means the next access creates a fresh empty table for it; its
		// prefabs are then unloaded as unused assets.
		s_ResourceGroup.Remove(groupNo);
		Resources.UnloadUnusedAssets();
	}


	static public void PrefabDeleteAll()
	{
		// Only the MONSTER group is released; the GUI, EFFECT and EXTERNAL caches are kept.
		PrefabDeleteGroup(eGroup.MONSTER);
	}


	/// <summary>
	/// テキストファイルの読み込み
	/// </summary>
	static public string TextLoad(string p_FileName)
	{
		// Returns null when no TextAsset exists at the path.
		TextAsset Asset = (TextAsset)Resources.Load(p_FileName, typeof(TextAsset));
		string str = null;
		if(Asset != null)
		{
			str = Asset.text;
		}
		return str;
	}

	/// <summary>
	/// オーディオクリップの読み込み
	/// </summary>
	static public AudioClip AudioClipLoad(string p_FileName)
	{
		AudioClip clip = (AudioClip)Resources.Load(p_FileName, typeof(AudioClip));
		return clip;
	}

	/// <summary>
	/// StreamingAssetsからPrefabをロードするためのPNGテクスチャを作成する
	/// </summary>
	/// <param name="p_FileNameWithoutExt">Streamingassetsフォルダ内のファイル名（拡張子なし）</param>
	/// <param name="p_Bundle">AssetBundle</param>
	/// <returns></returns>
	static public Texture2D PngTextureLoadFromStreamingAssets(string p_FileNameWithoutExt, AssetBundle p_Bundle = null)
	{
		string srcPath = System.IO.Path.Combine(Application.streamingAssetsPath, p_FileNameWithoutExt + ".png");
		if (srcPath.Contains("://"))
		{
			// do nothing.
		}
		else
		{
			srcPath = "file://" + srcPath;
		}

		WWW db = new WWW(srcPath);
		// Blocks the calling thread until the request finishes. A missing file still ends with
		// isDone set, so the loop exits.
		while (db.isDone == false )
		{
			System.Threading.Thread.Sleep(1);//スピンロックする。
		}

		Texture2D texture = db.texture;
		db.Dispose();
		return texture;
	}

	/// <summary>
	/// StreamingAssetsからPrefabをロードするためのPNGテクスチャを非同期で作成する
	/// </summary>
	/// <param name="p_FileNameWithoutExt">Streamingassetsフォルダ内のファイル名（拡張子なし）</param>
	/// <param name="p_nTag">タグ</param>
	/// <param name="p_Delegate">ロード完了時のコールバック</param>
	static public void PngTextureLoadFromStreamingAssetsAsync(string p_FileNameWithoutExt,int p_nTag, LoadTextureAsync.OnTextureLoaded p_Delegate)
	{
		LoadTextureAsync.Create(p_FileNameWithoutExt,p_nTag, p_Delegate, null); 
	}

	/// <summary>
	/// 文字列の取得
	/// </summary>
	static public string StringGet(string p_Key)
	{
		// The table is parsed once on first use and kept; a later change to the text asset is not
		// picked up.
		if(s_StringTable == null)
		{
			string json = TextLoad(c_StringTablePath);
			s_StringTable = JsonMapper.ToObject(json);
		}

		if(s_StringTable != null)
		{
			// The cast expects the value for the key to be a JSON string.
			string output = (string)s_StringTable[p_Key];
			return output;
		}
		return null;
	}
}
