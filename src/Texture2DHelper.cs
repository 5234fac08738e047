/*
 * Wraps the ResourceManager PNG loaders for StreamingAssets. Create blocks until the texture is
 * read, and CreateAsync reports it through a callback.
 */
using UnityEngine;

public class Texture2DHelper : MonoBehaviour
{
	static public Texture2D Create(string p_PngFileNameOfStreamingAssets)
	{
		Texture2D img = ResourceManager.PngTextureLoadFromStreamingAssets(p_PngFileNameOfStreamingAssets);
		return img;
	}

	public delegate void OnTexturePngLoaded(Texture2D p_Texture,int p_Tag);

	static public void CreateAsync(string p_PngFileNameOfStreamingAssets,int p_nTag,OnTexturePngLoaded del)
	{
		ResourceManager.PngTextureLoadFromStreamingAssetsAsync(p_PngFileNameOfStreamingAssets,p_nTag,delegate(Texture2D p_Texture2,int p_nTag2) {
				// A null callback is allowed, and the result is then dropped.
				if (del != null)
					del(p_Texture2, p_nTag2);
			});
	}
}
