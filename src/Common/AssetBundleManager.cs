/*
 * Treats the folders of a content directory as asset bundles. LoadAssetBundle indexes a folder's
 * files by relative path and by that path without extension, GetAssetPath resolves names against
 * the index, and Load wraps a file as a Unity object cached by bundle and full path. Textures
 * become blank 2×2 images named after the file, and audio clips take only their shape from a WAV
 * header. UnloadAssetBundle drops a bundle's index and its cached objects, and ClearAssetBundle
 * does this for every bundle not marked to keep, or for all of them. The state lives in one lazily
 * created instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// アセットバンドルの読み込みと解放
    /// バンドルXはコンテンツフォルダ(環境変数GAME_CONTENT_DIR、またはContentDirectory)の下のフォルダXで、
    /// その中のファイルがアセット（拡張子を除いた名前で引く）
    /// </summary>
    public class AssetBundleManager
    {
        /// <summary>コンテンツフォルダを指す環境変数</summary>
        public const string CONTENT_DIR_ENV = "GAME_CONTENT_DIR";

        /// <summary>
        /// コンテンツフォルダ。nullなら環境変数GAME_CONTENT_DIR、それも無ければstreamingAssetsPath/AssetBundles
        /// </summary>
        public static string ContentDirectory = null;

        /// <summary>
        /// The one shared instance, created on first access to Instance.
        /// </summary>
        static AssetBundleManager s_instance;

        /// <summary>インスタンス</summary>
        public static AssetBundleManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new AssetBundleManager();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// 読み込んだバンドル（バンドル名 → アセット名 → ファイルパス）
        /// </summary>
        readonly Dictionary<string, Dictionary<string, string>> m_bundles = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// 作ったアセットのキャッシュ（バンドル名/ファイルパス → アセット）
        /// </summary>
        readonly Dictionary<string, UnityEngine.Object> m_assets = new Dictionary<string, UnityEngine.Object>();

        /// <summary>
        /// シーンをまたいで残すバンドル
        /// </summary>
        readonly HashSet<string> m_keepBundles = new HashSet<string>();

        /// <summary>
        /// コンテンツフォルダ
        /// </summary>
        public static string GetContentDirectory()
        {
            // Lookup order is ContentDirectory, then the GAME_CONTENT_DIR variable, then
            // streamingAssetsPath/AssetBundles; an empty string counts as unset.
            if (!string.IsNullOrEmpty(ContentDirectory))
            {
                return ContentDirectory;
            }
            string env = Environment.GetEnvironmentVariable(CONTENT_DIR_ENV);
            if (!string.IsNullOrEmpty(env))
            {
                return env;
            }
            return Path.Combine(Application.streamingAssetsPath, "AssetBundles");
        }

        /// <summary>
        /// バンドルを読み込む
        /// </summary>
        /// <param name="bundleName">バンドル名</param>
        /// <param name="keep">シーンをまたいで残すか</param>
        /// <returns>読み込めたか（フォルダが無ければfalse）</returns>
        public bool LoadAssetBundle(string bundleName, bool keep = false)
        {
            // A bundle that is already loaded is not rescanned. A keep request still marks it, but
            // a later call with keep false never clears the mark.
            if (m_bundles.ContainsKey(bundleName))
            {
                if (keep)
                {
                    m_keepBundles.Add(bundleName);
                }
                return true;
            }
            string dir = Path.Combine(GetContentDirectory(), bundleName);
            // Nothing is stored for a missing folder, so the next call looks for it again.
            if (!Directory.Exists(dir))
            {
                Debug.Log("AssetBundle not found: " + bundleName);
                return false;
            }
            // Keys ignore case, so "Voice/A.wav" and "voice/a.wav" find the same file.
            var files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                // Separators become "/" so names match on every platform; for example
                // "voice\a.wav" is stored as "voice/a.wav" and also as "voice/a".
                string relative = Path.GetRelativePath(dir, file).Replace('\\', '/');
                files[relative] = file;
                string withoutExt = Path.ChangeExtension(relative, null);
                // When two files differ only by extension, such as a.png and a.txt, the name "a"
                // goes to whichever file the enumeration returns first.
                if (!files.ContainsKey(withoutExt))
                {
                    files[withoutExt] = file;
                }
            }
            m_bundles[bundleName] = files;
            if (keep)
            {
                m_keepBundles.Add(bundleName);
            }
            return true;
        }

        /// <summary>
        /// バンドルが読み込まれているか
        /// </summary>
        public bool IsLoaded(string bundleName)
        {
            return m_bundles.ContainsKey(bundleName);
        }

        /// <summary>
        /// バンドルを解放する
        /// </summary>
        public void UnloadAssetBundle(string bundleName)
        {
            // Removing the bundle also clears its keep mark, so a later reload starts unkept.
            m_bundles.Remove(bundleName);
            m_keepBundles.Remove(bundleName);
            // Cache keys are the bundle name, "/", then the full file path, so this prefix selects
            // the cached objects of this bundle.
            string prefix = bundleName + "/";
            // The keys are gathered first because a dictionary cannot be changed while it is being
            // enumerated.
            var keys = new List<string>();
            foreach (string key in m_assets.Keys)
            {
                if (key.StartsWith(prefix, StringComparison.Ordinal))
                {
                    keys.Add(key);
                }
            }
            foreach (string key in keys)
            {
                m_assets.Remove(key);
            }
        }

        /// <summary>
        /// 全バンドルを解放する
        /// </summary>
        /// <param name="isAll">trueなら残す指定のバンドルも解放する</param>
        public void ClearAssetBundle(bool isAll)
        {
            // The names are copied because UnloadAssetBundle removes entries from m_bundles during
            // the loop.
            var names = new List<string>(m_bundles.Keys);
            foreach (string name in names)
            {
                if (isAll || !m_keepBundles.Contains(name))
                {
                    UnloadAssetBundle(name);
                }
            }
        }

        /// <summary>
        /// アセットのファイルパス（読み込まれていなければ読み込む。無ければnull）
        /// </summary>
        public string GetAssetPath(string bundleName, string assetName)
        {
            // The bundle is loaded on demand; a missing folder or a missing name both give null.
            if (!m_bundles.ContainsKey(bundleName) && !LoadAssetBundle(bundleName))
            {
                return null;
            }
            string path;
            if (m_bundles[bundleName].TryGetValue(assetName, out path))
            {
                return path;
            }
            return null;
        }

        /// <summary>
        /// バンドルの中のファイル名（拡張子付き、フォルダからの相対パス）。無ければ空
        /// </summary>
        public List<string> GetAssetFileNames(string bundleName)
        {
            var names = new List<string>();
            if (!m_bundles.ContainsKey(bundleName) && !LoadAssetBundle(bundleName))
            {
                return names;
            }
            foreach (string key in m_bundles[bundleName].Keys)
            {
                // Only keys with an extension are listed, which leaves out the extensionless
                // aliases; the ordinal sort gives a stable order.
                if (Path.HasExtension(key))
                {
                    names.Add(key);
                }
            }
            names.Sort(StringComparer.Ordinal);
            return names;
        }

        /// <summary>
        /// テキストのアセット
        /// </summary>
        public TextAsset LoadTextAsset(string bundleName, string assetName)
        {
            return Load(bundleName, assetName, path =>
            {
                // The file is read as UTF-8 and the asset is named after the file without its
                // extension.
                var asset = new TextAsset(File.ReadAllText(path, Encoding.UTF8));
                asset.name = Path.GetFileNameWithoutExtension(path);
                return asset;
            });
        }

        /// <summary>
        /// 画像のアセット（中身は描かないので、ファイル名の付いた空の画像）
        /// </summary>
        public Texture2D LoadTexture(string bundleName, string assetName)
        {
            return Load(bundleName, assetName, path =>
            {
                // The file's bytes are never read; every texture is a 2×2 placeholder that carries
                // only the file name.
                var texture = new Texture2D(2, 2);
                texture.name = Path.GetFileNameWithoutExtension(path);
                return texture;
            });
        }

        /// <summary>
        /// スプライトのアセット
        /// </summary>
        public Sprite LoadSprite(string bundleName, string assetName)
        {
            Texture2D texture = LoadTexture(bundleName, assetName);
            if (texture == null)
            {
                return null;
            }
            // The sprite covers the whole texture with a centred pivot. A new sprite is made on
            // each call, while the texture underneath comes from the cache.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = texture.name;
            return sprite;
        }

        /// <summary>
        /// 音声のアセット（.wavならヘッダーから長さを取る）
        /// </summary>
        public AudioClip LoadAudioClip(string bundleName, string assetName)
        {
            return Load(bundleName, assetName, path => CreateAudioClip(path));
        }

        T Load<T>(string bundleName, string assetName, Func<string, T> create) where T : UnityEngine.Object
        {
            string path = GetAssetPath(bundleName, assetName);
            if (path == null)
            {
                return null;
            }
            // Because the key uses the resolved full path, the names "a" and "a.png" share one
            // cached object.
            string key = bundleName + "/" + path;
            UnityEngine.Object cached;
            // If a path was cached as another type, for example loaded as text and then as a
            // texture, a new object is made and replaces the cache entry.
            if (m_assets.TryGetValue(key, out cached) && cached is T)
            {
                return (T)cached;
            }
            T asset = create(path);
            m_assets[key] = asset;
            return asset;
        }

        /// <summary>
        /// 音声ファイルからAudioClipを作る。長さはWAVのヘッダーから（それ以外は1秒）
        /// </summary>
        public static AudioClip CreateAudioClip(string path)
        {
            // Defaults are mono at 44100 Hz with one second of samples, which covers non-WAV files
            // and headers that cannot be read.
            int channels = 1;
            int frequency = 44100;
            int samples = frequency;
            if (path.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
            {
                ReadWaveHeader(File.ReadAllBytes(path), ref channels, ref frequency, ref samples);
            }
            // Math.Max keeps the clip at least one sample long, for example when the data chunk is
            // empty.
            AudioClip clip = AudioClip.Create(Path.GetFileNameWithoutExtension(path), Math.Max(samples, 1), channels, frequency, false);
            return clip;
        }

        /// <summary>
        /// WAVのfmt・dataチャンクからチャンネル数・周波数・サンプル数を読む
        /// </summary>
        static void ReadWaveHeader(byte[] bytes, ref int channels, ref int frequency, ref int samples)
        {
            // The file must start with "RIFF" and have "WAVE" at offset 8; otherwise the defaults
            // are kept.
            if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
            {
                return;
            }
            int blockAlign = 0;
            int pos = 12;
            // Each chunk is a 4-byte id, a 4-byte size and then its body; the loop stops when no
            // full chunk header fits.
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                int body = pos + 8;
                // Within fmt, the channel count is at body+2, the sample rate at body+4 and the
                // block align at body+12.
                if (id == "fmt " && body + 16 <= bytes.Length)
                {
                    channels = BitConverter.ToInt16(bytes, body + 2);
                    frequency = BitConverter.ToInt32(bytes, body + 4);
                    blockAlign = BitConverter.ToInt16(bytes, body + 12);
                }
                else if (id == "data")
                {
                    // The size is clamped to the bytes actually present. For example, 16-bit
                    // stereo has a block align of 4, so 176400 bytes give 44100 samples. If data
                    // comes before fmt, blockAlign is still 0 and the sample count stays at its
                    // default.
                    int dataSize = Math.Min(size, bytes.Length - body);
                    if (blockAlign > 0)
                    {
                        samples = dataSize / blockAlign;
                    }
                    return;
                }
                // Chunks are padded to an even length, so a chunk of size 7 is followed by the
                // next chunk at body+8.
                pos = body + size + (size & 1);
            }
        }
    }
}
