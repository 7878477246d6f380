/*
 * Loads Unity Resources assets stored as encrypted text in a TextAsset and decrypts them through
 * DecryptTools with a caller-supplied key. The text and binary loaders return null when the asset
 * or its text is missing. The texture loaders fall back to an ordinary Texture2D when the text is
 * absent or not flagged as encrypted; otherwise they build a texture from the decrypted bytes,
 * sized and formatted from an "IMAGE:" metadata string. The AssetBundle and object loaders build
 * on the binary loader and fall back to an unencrypted Resources asset of the same name when it
 * yields null.
 */
using System;
using UnityEngine;

namespace ObraTix
{  
    /// <summary>
    /// Protection - Read data (ResourcesDecrypt) from Resource folder
    /// </summary>
    class ResourcesDecrypt
    {

        /// <summary>
        /// Standart Resource Load text
        /// </summary>
        /// <param name="resource_name">Resouece file name</param>
        /// <param name="key">password</param>
        /// <returns>text</returns>
        internal static string LoadEncryptedResourceText(string resource_name, string key)
        {
            // Resources.Load returns null when no TextAsset exists at this path, and that null is
            // passed on to the caller.
            TextAsset data = Resources.Load<TextAsset>(resource_name);

            if (data == null) return null;

            var _tb = data.text;

            if (_tb == null) return null;

            return DecryptTools.DecryptString(_tb, key);
        }

        /// <summary>
        /// Standart Resource Load
        /// </summary>
        /// <param name="resource_name">Resouece file name</param>
        /// <param name="key">password</param>
        /// <returns>array of bytes</returns>
        internal static byte[] LoadEncryptedResourceBinary(string resource_name, string key)
        {
            TextAsset data = Resources.Load<TextAsset>(resource_name);
            
            if (data == null) return null;

            var _tb = data.text;

            if (_tb == null) return null;

            // Binary data also arrives as the TextAsset's text; DecryptTools.DecryptBytes turns it
            // back into bytes.
            return DecryptTools.DecryptBytes(_tb, key);
        }

        /// <summary>
        /// Standart Resource Load
        /// </summary>
        /// <param name="resource_name">Resouece file name</param>
        /// <param name="key">password</param>
        /// <returns>Texture2D</returns>
        internal static Texture2D LoadEncryptedResourceTexture(string resource_name, string key)
        {
            // _tb stays null when no TextAsset exists, which sends control to the plain-texture
            // branch.
            string _tb = null;
            TextAsset data = Resources.Load<TextAsset>(resource_name);
                       
            if (data != null) _tb = data.text;
            // With no text, or text DecryptTools does not flag as encrypted, the name is loaded as
            // an ordinary Texture2D, giving null if that fails too.
            if (string.IsNullOrEmpty(_tb) || !DecryptTools.IsEncrypted(_tb))
            {
                var texture = Resources.Load<Texture2D>(resource_name);
                if (texture != null)
                    return texture;

                return null;
            }
            else
            {
                byte[] imgdata = DecryptTools.DecryptBytes(_tb, key);

                // The metadata comes from the same encrypted text; null, or a string without the
                // IMAGE: prefix, leaves every default below in place.
                string meta_image = DecryptTools.Decrypt_GetMeta(_tb);

                int width = 0;
                int height = 0;
                TextureFormat format = TextureFormat.ARGB32;
                bool mipmap = false;
                bool linear = false;
                bool raw = false;

                if (meta_image != null && meta_image.StartsWith("IMAGE:"))
                {              
                    //Extension
                    //IMAGE:Width(0),Height(1),Format/mipmap(2),Linear(3)
                    var _par = meta_image.Substring("IMAGE:".Length).Split(",;x".ToCharArray());
                    // Splitting accepts ',', ';' or 'x', so "IMAGE:256x128,4,0" yields 256, 128,
                    // 4, 0. With four or more fields, field 2 also sets mipmaps: here the 4 is
                    // above 1, so mipmaps turn on.
                    if (_par.Length >= 4)
                    {
                        int i_mip = 0;
                        if (int.TryParse(_par[2], out i_mip))
                        {
                            if (i_mip > 1)
                                mipmap = true;
                            else
                                mipmap = false;
                        }
                    }

                    // A parsable field 2 is cast straight to the TextureFormat enum without a
                    // range check and selects raw loading.
                    if (_par.Length >= 3)
                    {
                        int i_f = 0;
                        if (int.TryParse(_par[2], out i_f))
                        {
                            format = (TextureFormat)i_f;
                            raw = true;
                        }
                    }

                    // TryParse writes 0 on failure, so an unparsable width or height falls through
                    // to the 512 default below.
                    if (_par.Length >= 2)
                    {
                        int.TryParse(_par[0], out width);
                        int.TryParse(_par[1], out height);
                    }                   
                }

                // Missing, zero or negative sizes become 512 by 512.
                if ((width <= 0 || height <= 0))
                {
                    width = 512;
                    height = 512;
                }

                Texture2D tex = null;

                // LoadRawTextureData copies the bytes straight into texture memory, so they must
                // match the width, height and format; Apply then uploads them.
                if (raw)
                {
                    tex = new Texture2D(width, height, format, mipmap);
                    tex.LoadRawTextureData(imgdata);
                    tex.Apply();
                }
                else
                {
                    // LoadImage decodes encoded image bytes such as PNG or JPG and resizes the
                    // texture to the image's own size, so the 512 default does not limit it.
                    tex = new Texture2D(width, height, format, mipmap, linear);
                    tex.LoadImage(imgdata);
                }
                
                return tex;
            }
        }

        /// <summary>
        /// Standart Resource Load
        /// </summary>
        /// <param name="resource_name">Resouece file name</param>
        /// <param name="key">password</param>
        /// <param name="width">width (If the texture is encrypted)</param> 
        /// <param name="height">height (If the texture is encrypted)</param>
        /// <param name="format">Texture format (If the texture is encrypted)</param>
        /// <param name="mipmap">Is there MipMap</param>
        /// <param name="linear">is it linear</param>
        /// <returns>Texture2D</returns>
        internal static Texture2D LoadEncryptedResourceTextureEx(string resource_name, string key,
                                                                        int width, int height,
                                                                        TextureFormat format, bool mipmap, bool linear)
        {
            // The caller's width, height, format, mipmap and linear values act as defaults that
            // the metadata can override.
            string _tb = null;
            TextAsset data = Resources.Load<TextAsset>(resource_name);

            if (data != null) _tb = data.text;

            if (string.IsNullOrEmpty(_tb) || !DecryptTools.IsEncrypted(_tb))
            {
                var texture = Resources.Load<Texture2D>(resource_name);
                if (texture != null)
                    return texture;

                return null;
            }
            else
            {
                byte[] imgdata = DecryptTools.DecryptBytes(_tb, key);

                string meta_image = DecryptTools.Decrypt_GetMeta(_tb);

                bool raw = false;

                if (meta_image != null && meta_image.StartsWith("IMAGE:"))
                {
                    //Extension
                    //IMAGE:Width(0),Height(1),Format/mipmap(2),Linear(3)
                    var _par = meta_image.Substring("IMAGE:".Length).Split(",;x".ToCharArray());
                    // Whenever field 2 parses, the metadata overrides the caller's mipmap flag.
                    if (_par.Length >= 4)
                    {
                        int i_mip = 0;
                        if (int.TryParse(_par[2], out i_mip))
                        {
                            if (i_mip > 1)
                                mipmap = true;
                            else
                                mipmap = false;
                        }
                    }

                    // A parsable format in the metadata replaces the caller's format and forces
                    // raw loading.
                    if (_par.Length >= 3)
                    {
                        int i_f = 0;
                        if (int.TryParse(_par[2], out i_f))
                        {
                            format = (TextureFormat)i_f;
                            raw = true;
                        }
                    }

                    // Metadata sizes are read only when the caller's are unusable or raw loading
                    // is on. For example, a caller passing 256x256 with metadata "IMAGE:128x128"
                    // and no format keeps 256x256.
                    if (width <= 0 || height <= 0 || raw)
                        if (_par.Length >= 2)
                        {
                            int.TryParse(_par[0], out width);
                            int.TryParse(_par[1], out height);
                        }
                }

                // The same 512 by 512 fallback applies when neither the caller nor the metadata
                // gives positive sizes.
                if ((width <= 0 || height <= 0))
                {
                    width = 512;
                    height = 512;
                }

                Texture2D tex = null;

                if (raw)
                {
                    tex = new Texture2D(width, height, format, mipmap);
                    tex.LoadRawTextureData(imgdata);
                    tex.Apply();
                }
                else
                {
                    // Only this encoded path passes the caller's linear flag to the texture.
                    tex = new Texture2D(width, height, format, mipmap, linear);
                    tex.LoadImage(imgdata);
                }

                return tex;
            }
        }

        /// <summary>
        /// Standart Resource Load
        /// </summary>
        /// <param name="resource_name">Resouece file name</param>
        /// <param name="key">password</param>
        /// Asset manager
        /// <returns>AssetBundle</returns>
        internal static AssetBundle LoadEncryptedResourceAssetBundle(string resource_name, string key)
        {
            // A null here covers both a missing TextAsset and a null decryption result; either one
            // leads to the plain AssetBundle lookup.
            byte[] _bb = LoadEncryptedResourceBinary(resource_name, key);

            if(_bb == null)
            {
                AssetBundle bundle = Resources.Load<AssetBundle>(resource_name);
                if (bundle != null)
                    return bundle;
                
                return null;
            }

            // The bundle stays loaded after return, so the caller owns it and must unload it.
            AssetBundle _bundle = AssetBundle.LoadFromMemory(_bb);

            return _bundle;
        }

        /// <summary>
        /// Standart Resource Load
        /// </summary>
        /// <param name="resource_name">Resouece file name</param>
        /// <param name="key">password</param>
        /// Asset manager
        /// <returns>Object</returns>
        internal static UnityEngine.Object LoadEncryptedResourceAssetObject(string resource_name, string key)
        {
            byte[] _bb = LoadEncryptedResourceBinary(resource_name, key);

            if (_bb == null)
            {
                var bundle = Resources.Load(resource_name);
                if (bundle != null)
                    return bundle;

                return null;
            }

            // The bundle is not unloaded here and stays open after return.
            AssetBundle _bundle = AssetBundle.LoadFromMemory(_bb);

            if (_bundle == null) return null;

            var _an = _bundle.GetAllAssetNames();

            // An empty bundle yields null; otherwise only the first asset name is loaded.
            if (_an == null || _an.Length == 0) return null;

            return _bundle.LoadAsset(_an[0]);
        }
    }
}
