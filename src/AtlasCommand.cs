/*
 * Builds one texture atlas from every texture under a Resources folder the first time it is
 * requested, then returns that same cached atlas on later calls. The terraCoords table holds five
 * rectangles as fractions of a 1024-unit square.
 */
using UnityEngine;

public class AtlasCommand : MonoBehaviour {
		Texture2D terraAtlas;
		
		public float uvPixelSize = 0.1f;
		
	/// <summary>
	/// The atlas is built lazily on first call. Assets under the folder that are not Texture2D
	/// become null entries in the packing array.
	/// </summary>
	public Texture2D TerraAtlas () {
		if (terraAtlas == null) {
		
			Object[] atlasBits; 
			atlasBits = Resources.LoadAll("Materials/Textures/World/");
			Texture2D[] atlasImages = new Texture2D[atlasBits.Length];
		
			int atlasWidth = 64;
			
			for (int i = 0; i < atlasBits.Length; i++) {
				atlasImages[i] = atlasBits[i] as Texture2D;
			}
		
			terraAtlas = new Texture2D(atlasWidth, atlasWidth);
			// Padding is 0 and the atlas may grow to at most 64 pixels per side. The per-texture
			// Rect array that PackTextures returns is not kept.
			terraAtlas.PackTextures(atlasImages, 0, atlasWidth);
			terraAtlas.filterMode = FilterMode.Point;
			terraAtlas.wrapMode = TextureWrapMode.Clamp;
		}
		
		return terraAtlas;
	}
	
	public Vector4[] terraCoords = {
		
		new Vector4(0f, (512.0f / 1024.0f), (256 / 1024.0f), 1f),
		new Vector4((512.0f / 1024.0f), 0f, (768.0f / 1024.0f), (512.0f / 1024.0f)),
		new Vector4((256.0f / 1024.0f), 0f, (512.0f / 1024.0f), (512.0f / 1024.0f)),
		new Vector4(0f, 0f, (256.0f / 1024.0f), (512.0f / 1024.0f)),
		new Vector4((256.0f / 1024.0f), (512.0f / 1024.0f), (512.0f / 1024.0f), 1f)
	};
}
