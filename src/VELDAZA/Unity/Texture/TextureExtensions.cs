/*
 * Texture2D check for the 8x8 placeholder that WWW gives; decided by size alone, so any genuine
 * 8x8 image also counts.
 */
using UnityEngine;

namespace VELDAZA.Unity.Texture
{
    public static class TextureExtensions
    {
        /// <summary>
        /// WWW.textureは画像でないデータを読んだ時に8x8の「?」テクスチャを返すので、それかどうかを調べる
        /// </summary>
        public static bool isBogus(this Texture2D texture)
        {
            return texture.width == 8 && texture.height == 8;
        }
    }
}
