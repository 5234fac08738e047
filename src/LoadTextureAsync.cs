/*
 * Loads a texture by name from a temporary GameObject and passes it, with the caller's tag, to a
 * callback. If an asset bundle is given, the texture comes from the bundle; otherwise it is read
 * as a PNG file under the streaming assets folder. Create sets every field before Unity calls
 * Start, and Start does the load as a coroutine, then destroys the object after the callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

// 텍스쳐를 로딩하는곳에서 AddComponent 를 해준다.
public class LoadTextureAsync : MonoBehaviour {
    public delegate void OnTextureLoaded (Texture2D p_Texture, int p_Tag);
    private int atag;
    private string fileName;
    private AssetBundle bundle;
    private static object s_LockObject = new object ();

    private OnTextureLoaded callback;

    public static LoadTextureAsync Create (string p_FileNameWithoutExt, int p_nTag, OnTextureLoaded p_Delegate, AssetBundle p_Bundle = null) {

        var go = new GameObject ("LoadTextureAsync");
        var loader = go.AddComponent<LoadTextureAsync> ();
        if (loader == null) {
            Debug.LogError ("LoadTextureAsync Error " + p_FileNameWithoutExt);
            return null;
        }
        loader.fileName = p_FileNameWithoutExt;
        loader.callback = p_Delegate;
        loader.atag = p_nTag;
        loader.bundle = p_Bundle;
        return loader;
    }

    IEnumerator Start () {
        if(bundle != null) {
            // When the bundle has no Texture2D with this name, request.asset is null, so the
            // callback receives null.
            var request = bundle.LoadAssetAsync (fileName, typeof (Texture2D));
            yield return request;

            if (callback != null) {
                Texture2D tex2d = (Texture2D)request.asset;
                callback.Invoke (tex2d, atag);
            }

            Destroy (gameObject);
        } else {
            string filePath = Path.Combine (Application.streamingAssetsPath, fileName + ".png");
            if (!filePath.Contains ("://")) {
                filePath = "file://" + filePath;				
            }
            Debug.Log ("LoadTextureAsync [" + filePath + "]");

            using (var www = new WWW (filePath)) {
                yield return www;
                Debug.Log ("LoadTextureAsync path:" + filePath);
                var tex2d = www.texture;
                if (tex2d != null) {
                    // Passing true asks for high-quality compression, and the texture is
                    // compressed in place before it is handed over.
                    tex2d.Compress (true);
                }
                Debug.Log ("tex2d:" + tex2d);
                if (callback != null) {
                    callback.Invoke (tex2d, atag);
                }
                // Destroy takes effect at the end of the frame, so the using block still disposes
                // the WWW as usual.
                Destroy (gameObject);
            }
        }        
    }
}
