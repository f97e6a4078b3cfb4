/*
 * Loads textures from image files or bytes and caches icons as PNG files at paths from
 * ConstSettings. Icon loading builds a sprite from the cached file. A file that cannot be decoded
 * is deleted, so later calls do not try it again.
 */
using System;
using System.IO;
using UnityEngine;

namespace OBTAVEL
{
    public static class Texture2DUtils
    {
        public static bool TryLoad(string path, out Texture2D result, TextureFormat format = TextureFormat.RGBA32)
        {
            try
            {
                // Unity converts a Texture2D to bool with its null check, so undecodable data
                // returns false. File errors are logged and also return false.
                return (bool)(result = Create(File.ReadAllBytes(path), TextureFormat.RGBA32));
            }
            catch (Exception ex)
            {
                Utils.LogException(ex, "Read texture");
            }

            result = null;
            return false;
        }

        public static Texture2D Create(byte[] data, TextureFormat format = TextureFormat.RGBA32)
        {
            // The 2x2 size is only a placeholder. LoadImage replaces it with the decoded image's
            // size; data that does not decode gives null.
            var result = new Texture2D(2, 2, format, false);
            if (!result.LoadImage(data))
                return null;

            // Trilinear filtering is set only on textures that decoded.
            result.filterMode = FilterMode.Trilinear;
            return result;
        }

        public static byte[] EncodeToPNG(Texture2D texture) => texture.EncodeToPNG();

        public static byte[] EncodeToJPG(Texture2D texture) => texture.EncodeToJPG();

        /// <summary>
        /// Does nothing when no storage path exists for the alias. Encoding or write failures are
        /// logged and not thrown.
        /// </summary>
        public static void CacheLikeIconFor(string alias, Texture2D icon)
        {
            var path = ConstSettings.GetStorageIconPath(alias);
            if (string.IsNullOrEmpty(path))
                return;

            try
            {
                File.WriteAllBytes(path, EncodeToPNG(icon));
            }
            catch (Exception e)
            {
                Utils.LogException(e, "Save Icon.");
            }
        }

        public static bool TryLoadIconFor(string alias, out Sprite result)
        {
            var path = ConstSettings.GetStorageIconPath(alias);

            if (File.Exists(path))
            {
                if (TryLoad(path, out var texture))
                {
                    // The sprite covers the whole texture with a centred pivot.
                    result = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    return true;
                }
                else
                {
                    // The unreadable cache file is deleted; a failed delete is only logged.
                    Debug.LogError("Load icon can't read content alias " + alias);

                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception e)
                    {
                        Utils.LogException(e, "Delete corrupted cache");
                    }
                }
            }

            result = null;
            return false;
        }
    }
}
