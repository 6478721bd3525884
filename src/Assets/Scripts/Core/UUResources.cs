/*
 * Loads Unity assets by path from Resources, from asset bundles kept in persistent storage, or
 * over HTTP, and keeps one static cache of loaded assets, bundles and in-flight pack downloads.
 * The asset-bundle route starts with GetManifest, which gets an IAssetBundleInfo from an injected
 * delegate or by downloading path + ".uuma". LoadAssetBundleWithInfo then either expands a ".uupk"
 * pack or loads a bundle file from storage; if that file is missing, it first downloads and
 * expands the pack the bundle belongs to. Asynchronous work runs as polling lambdas hosted by the
 * singleton MonoBehaviour, while manifest parsing, CRC checks and version writes run on background
 * tasks whose completion the loops poll. TimeOut, Error and CRC mismatches left after automatic
 * retries go to onError, which receives a finish action and a retry action.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UU;
using UU.AssetBundle;
using Ionic.Crc;

public partial class UUResources : UUMonoBehaviour
{
    /// <summary>
    /// Seconds, compared with Time.realtimeSinceStartup. Both Download overloads push the deadline
    /// forward whenever progress rises, so this is an idle limit: a transfer fails with TimeOut
    /// only after 180 seconds with no progress.
    /// </summary>
    const double TimeOutTime = 180;
    /// <summary>
    /// CRC mismatches are retried automatically while retryCount is below this value. retryCount
    /// starts at 0 and the check fails at 5, so there are up to six attempts before the error goes
    /// to onError.
    /// </summary>
    const int RetryMaxCountForCRCMismatch = 5;
    const string LogHeader = "[UUResources] ";

    /// <summary>
    /// Set by Awake. Every polling loop is hosted on this component through the instance property.
    /// </summary>
    private static UUResources s_instance;
    /// <summary>
    /// Injected through the getAssetBundleInfos setter. When it is unset, GetAssetBundleInfoList
    /// completes with null.
    /// </summary>
    private static GetAssetBundleInfoListDelegate s_getAssetBundleInfoList;
    /// <summary>
    /// Injected through the getAssetBundleInfo setter. When it is set, GetManifest asks it for path
    /// + ".uuabi" and never downloads the ".uuma" manifest.
    /// </summary>
    private static GetAssetBundleInfoDelegate s_getAssetBundleInfo;
    /// <summary>
    /// Shared by every load. Keys are the Resources path, groupName/name for bundles and packs, and
    /// groupName/info.path for a pack being fetched on behalf of a bundle. An entry whose code is
    /// still Invalid marks work in flight, and later requests for the same key poll it rather than
    /// loading again.
    /// </summary>
    private static AssetCaches s_assetCaches = new AssetCaches();
    /// <summary>
    /// Filled on first read of assetBundleRootDirectory and kept for the rest of the run.
    /// </summary>
    private static string s_assetBundleRootDirectory = null;

    /// <summary>
    /// Invalid is the state of an AssetCache that has not finished; AssetCache.isLoaded means that
    /// any other code has been set.
    /// </summary>
    public enum ResultCode
    {
        Invalid = -1,
        Success = 0,
        Error,
        TimeOut,
        CRCMismatch,
        Cancel,
        CacheError,

        LoadAssetBundleFromFileError,
        PackageExpansionError,
        StorageShortage,
    };

    /// <summary>
    /// Returned by LoadAsync and passed down the whole loading chain. The Download overloads poll
    /// its isCancel on every pass and finish with ResultCode.Cancel once it is set.
    /// </summary>
    public class LoadHandle : UUAsyncHandle
    {
        protected LoadHandle() { }

        public static LoadHandle New()
        {
            return new LoadHandle();
        }

        public void Finish()
        {
        }
    }

    /// <summary>
    /// Deriving from UnityEngine.Object is what lets a group result store its child Result objects
    /// in the assets array: RequestGroup builds Result&lt;UnityEngine.Object&gt; with the per-child
    /// results as assets and isGroup true.
    /// </summary>
    public class Result<T> : UnityEngine.Object
        where T : UnityEngine.Object
    {
        private string  _path;
        private ResultCode _code;
        private T[] _assets;
        private bool _isGroup;

        public string path                  { get { return _path; } }

        public ResultCode code              { get { return _code; } }

        public T[] assets                   { get { return _assets; } }

        /// <summary>
        /// Only the first element is returned. It is null when assets is null or empty, as it is
        /// for failures built with NewWithAsset(path, code).
        /// </summary>
        public T asset                      { get { return _assets != null && 0 < _assets.Length ? _assets[0] : null; } }

        public bool isGroup                 { get { return _isGroup; } }

        public static Result<T> NewWithAsset(string path_, T asset_)
        {
            Result<T> result = new Result<T>();
            result._path = path_;
            // The code is derived from the asset alone: null gives Error and anything else gives
            // Success. Either way the array holds one element.
            result._code = asset_ == null ? ResultCode.Error : ResultCode.Success;
            result._assets = new T[] { asset_ };
            result._isGroup = false;
            return result;
        }

        public static Result<T> NewWithAssets(string path_, ResultCode code_, T[] assets_)
        {
            Result<T> result = new Result<T>();
            result._path = path_;
            result._code = code_;
            result._assets = assets_;
            result._isGroup = false;
            return result;
        }

        public static Result<T> NewWithAssets(string path_, ResultCode code_, T[] assets_, bool isGroup_)
        {
            return new Result<T>()
            {
                _path = path_,
                _code = code_,
                _assets = assets_,
                _isGroup = isGroup_,
            };
        }

        public static Result<T> NewWithAsset(string path_, ResultCode code_, T asset_)
        {
            Result<T> result = new Result<T>();
            result._path = path_;
            result._code = code_;
            result._assets = new T[] { asset_ };
            result._isGroup = false;
            return result;
        }

        public static Result<T> NewWithAsset(string path_, ResultCode code_)
        {
            Result<T> result = new Result<T>();
            result._path = path_;
            result._code = code_;
            result._assets = null;
            result._isGroup = false;
            return result;
        }

        /// <summary>
        /// Each element is cast with "as", so an element that is not an NT becomes null while the
        /// code stays unchanged. For example, a Success result holding a Texture2D converted to
        /// AudioClip keeps Success but has a null asset.
        /// </summary>
        public Result<NT> ConvertType<NT>()
            where NT : UnityEngine.Object
        {
            return Result<NT>.NewWithAssets( _path, _code, _assets == null ? null : System.Array.ConvertAll( _assets, a => a as NT ), _isGroup );
        }
    };

    /// <summary>
    /// Wraps the cache dictionary with a kill switch. While disabled, Add does nothing, TryGetValue
    /// misses and Remove returns false, but enumeration still walks every entry added before
    /// disabling.
    /// </summary>
    public class AssetCaches : IEnumerable, IEnumerable<KeyValuePair<string, AssetCache>>
    {
        private bool            _disabled;
        private Dictionary<string, AssetCache> _caches = new Dictionary<string, AssetCache>();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _caches.GetEnumerator();
        }

        public bool disabled
        {
            get { return _disabled; }
            set { _disabled = value; }
        }

        public void Add(string key, AssetCache cache)
        {
            if (_disabled)
            {
                return;
            }

            _caches.SafeAdd(key, cache);
        }

        public bool TryGetValue(string key, out AssetCache cache)
        {
            if (_disabled)
            {
                cache = null;
                return false;
            }

            return _caches.TryGetValue(key, out cache);
        }

        public bool Remove(string key)
        {
            if (_disabled)
            {
                return false;
            }

            return _caches.Remove(key);
        }

        public IEnumerator<KeyValuePair<string, AssetCache>> GetEnumerator()
        {
            return _caches.GetEnumerator();
        }
    }

    /// <summary>
    /// Base cache entry. _code starts as Invalid, and writing resultCode with any value, including
    /// failures, flips isLoaded to true for pollers waiting on the entry.
    /// </summary>
    public abstract class AssetCache
    {
        private string _cacheCategory;

        public AssetCache(string cacheCategory_)
        {
            _cacheCategory = cacheCategory_;
        }

        public virtual UnityEngine.Object asset             { get { return null; } }

        public virtual UnityEngine.AssetBundle assetBundle
        {
            get { return null; }
            set { }
        }

        public virtual float progress
        {
            get { return 0.0f; }
            set { }
        }

        public bool isLoaded                { get { return ResultCode.Invalid != _code; } }

        public bool isCancel                { get { return ResultCode.Cancel == _code; } }

        public virtual ResultCode resultCode
        {
            get { return _code; }
            set { _code = value; }
        }

        public string cacheCategory         { get { return _cacheCategory; } }

        protected ResultCode _code          = ResultCode.Invalid;

		public abstract void Unload();
    };

    /// <summary>
    /// Marker for a pack download and expansion. It carries only progress and a result code; the
    /// files it writes live on disk, so Unload has nothing to release.
    /// </summary>
    class AssetBundlePackCache : AssetCache
    {
        protected float     _progress;

        public AssetBundlePackCache(string cacheCategory_)
            : base(cacheCategory_)
        {
        }

        public override float progress
        {
            get { return _progress; }
            set { _progress = value; }
        }

        public override void Unload()
        {
        }
    }

    /// <summary>
    /// Cache for an asset from Resources.LoadAsync. Unload only drops the reference.
    /// </summary>
    class ResourcesAssetCache : AssetCache
    {
        protected UnityEngine.Object _asset;
        protected float     _progress;

        public ResourcesAssetCache(string cacheCategory_, UnityEngine.Object asset_ )
            : base( cacheCategory_ )
        {
            _asset = asset_;
        }

        public override UnityEngine.Object asset
        {
            get { return _asset; }
        }

        public override float progress
        {
            get { return _progress; }
            set { _progress = value; }
        }

		public override void Unload()
		{
			_asset = null;
		}
    };

    /// <summary>
    /// Cache for a loaded AssetBundle. Its asset property returns the bundle's main asset, chosen
    /// when assetBundle is set.
    /// </summary>
    class AssetBundleCache : ResourcesAssetCache
    {
        private UnityEngine.AssetBundle _assetBundle;
        private AssetBundleManifestData _manifestData;

        public AssetBundleCache( string cacheCategory_, AssetBundleManifestData manifestData_, UnityEngine.AssetBundle assetBundle_ )
            : base( cacheCategory_, null )
        {
            _manifestData = manifestData_;
            // The assignment goes through the property setter, so a non-null bundle selects its
            // main asset here. LoadAssetBundle passes null and sets the bundle later, once loading
            // finishes.
            assetBundle     = assetBundle_;
        }

        public override UnityEngine.AssetBundle assetBundle
        {
            get { return _assetBundle; }
            set
            {
                _assetBundle = value;

                if (_assetBundle != null)
                {
                    // Asset selection order: mainAssetName from the manifest when it is non-empty,
                    // otherwise the bundle name. If that lookup returns null, the first object
                    // from LoadAllAssets is used. An empty bundle leaves the asset null.
                    if (string.IsNullOrEmpty(_manifestData.mainAssetName))
                    {
                        _asset = _assetBundle.LoadAsset(_manifestData.assetBundleName);
                    }
                    else
                    {
                        _asset = _assetBundle.LoadAsset(_manifestData.mainAssetName);
                    }

                    if (_asset == null)
                    {
                        UnityEngine.Object[] uos = _assetBundle.LoadAllAssets();
                        if (0 < uos.Length)
                        {
                            _asset = uos[0];
                        }
                    }
                }
            }
        }

		public override void Unload()
		{
			if (_assetBundle != null)
			{
				// Unload(true) also destroys objects already loaded from the bundle, so any asset
				// handed out from this entry stops being usable.
				_assetBundle.Unload( true );
				_assetBundle = null;
			}
		}
    };

    /// <summary>
    /// Info built from a downloaded ".uuma" manifest. Version and size are fixed at 0.
    /// </summary>
    public class SimpleAssetBundleInfo : IAssetBundleInfo
    {
        private string _name;
        private string _groupName;
        private string _cacheKey;
        private string _path;
        private string _manifest;

        public SimpleAssetBundleInfo(string path_, string manifest_)
        {
            _path = path_;
            _manifest = manifest_;

            // Worked example: path "root/ui/icon" gives name "icon", groupName "ui" (only the last
            // directory segment) and cacheKey "ui/icon". Storage paths and cache keys therefore
            // ignore any directories above the group.
            _name = Path.GetFileName(_path);
            _groupName = Path.GetDirectoryName(_path);
            _groupName = Path.GetFileName(_groupName);
            _cacheKey = Path.Combine(_groupName, _name);
        }

        public string name                  { get { return _name; } }

        public string groupName             { get { return _groupName; } }

        public string cacheKey              { get { return _cacheKey; } }

        public string path                  { get { return _path; } }

        public string manifest              { get { return _manifest; } }

        public int version                  { get { return 0; } }

        public long size { get { return 0; } }
    };


    /// <summary>
    /// The pending load completes only when a listener invokes finishAction, which passes the error
    /// code to the completion, or restarts when it invokes retryAction. For StorageShortage,
    /// retryAction is null.
    /// </summary>
    public static event OnError onError = null;

    public delegate float ConvertProgress( float progress );

    public delegate void GetAssetBundleInfoDelegate( string path, Action<IAssetBundleInfo> completion );

    public delegate void GetAssetBundleInfoListDelegate( List<string> paths, Action<AssetBundleInfos> completion );

    public delegate void OnCompletion<T>( Result<T> result ) where T : UnityEngine.Object;

    public delegate void OnError( ResultCode code, string message, Action finishAction, Action retryAction );

    public delegate void OnProgress( float progress );

    /// <summary>
    /// Reading this creates the host GameObject on first use, so the polling helpers can be called
    /// before any scene setup.
    /// </summary>
    private static UUResources instance
    {
        get
        {
            Initialize();
            return s_instance;
        }
    }

    /// <summary>
    /// AddComponent runs Awake at once on the new active GameObject, so s_instance is set by the
    /// time this returns.
    /// </summary>
    public static void Initialize()
    {
        if ( s_instance == null )
        {
            GameObject go = new GameObject( "uu_resources" );
            go.AddComponent<UUResources>();
        }
    }

    private static void InvokeOnError( ResultCode code, string message, Action finishAction, Action retryAction )
    {
        UUDebug.LogErrorFormat( LogHeader + message );
        if ( onError != null )
        {
            onError( code, message, finishAction, retryAction );
        }
    }

    //-------------------------------------------------------------------------

    void Awake()
    {
        // The first instance survives scene loads. Any later UUResources destroys its own
        // GameObject, so a single host runs every loop.
        if ( s_instance == null )
        {
            s_instance = this;

            DontDestroyOnLoad( gameObject );
        }
        else
        {
            Destroy( gameObject );
            return;
        }
    }

    /// <summary>
    /// With ENABLE_LOG undefined, calls to these methods are removed at compile time, and so is the
    /// evaluation of their arguments.
    /// </summary>
    [System.Diagnostics.Conditional( "ENABLE_LOG" )]
    private static void LogDetail( UUDebug.LogType logType, string message )
    {
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    private static void LogDetailFormat(UUDebug.LogType logType, string format, params object[] args)
    {
    }

    /// <summary>
    /// Every polling lambda in this class returns true to be called again and false when it is
    /// finished. The final true argument and the scheduling itself belong to
    /// UUExtEventDelegator.Loop.
    /// </summary>
    private static void _Loop(Func<bool> func)
    {
        UUExtEventDelegator.Loop( instance, func, true );
    }

    /// <summary>
    /// func is called repeatedly within one pass until timeSpan of real time has elapsed. With the
    /// default 1/30 s, that is about 33 ms of work per pass. A false from func ends the outer loop
    /// at once.
    /// </summary>
    private static void _LoopWithTimeSpan(Func<bool> func, float timeSpan = 1 / 30.0f)
    {
        _Loop(() =>
        {
            float a = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - a < timeSpan)
            {
                if (!func())
                {
                    return false;
                }
            }

            return true;
        });
    }

    /// <summary>
    /// Trace with frame = 1: the first pass decrements frame to 0 and returns true, and the second
    /// pass runs action and ends. With frame = 0, action runs on the first pass.
    /// </summary>
    private static void _DelayActionWithFrameCount( Action action, int frame = 1 )
    {
        _Loop( () =>
        {
            if ( 0 < frame )
            {
                --frame;
                return true;
            }
            else
            {
                action();
                return false;
            }
        } );
    }

    public static double GetTimeSinceStartup()
    {
        return Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Synchronous. The result code is Error when Resources.Load returns null.
    /// </summary>
    public static void Load( System.Type systemType, string path, OnCompletion<UnityEngine.Object> completion )
    {
        UnityEngine.Object uo = Resources.Load( path, systemType );
        completion( Result<UnityEngine.Object>.NewWithAsset( path, uo ) );
    }

    /// <summary>
    /// A cache hit needs play mode, an entry under path and an asset of the requested type. On a
    /// hit, progress and completion run synchronously, before this method returns.
    /// </summary>
    private static void LoadResourceAsync( UUIAsyncHandle handle, System.Type systemType, string path, OnCompletion<UnityEngine.Object> completion, OnProgress progress = null, string cacheCategory = null)
    {
        AssetCache cache;
        if (Application.isPlaying && s_assetCaches.TryGetValue(path, out cache) && systemType.IsInstanceOfType(cache.asset))
        {
            if (progress != null)
            {
                progress(1.0f);
            }

            if (completion != null)
            {
                completion(Result<UnityEngine.Object>.NewWithAsset(path, cache.asset));
            }
            return;
        }

        ResourceRequest request = Resources.LoadAsync(path, systemType);
        _Loop(() =>
        {
            // Any of the three signals ends the wait, so an asset that is already available
            // completes without waiting for isDone.
            if (request.isDone || 1.0f <= request.progress || request.asset != null)
            {
                if (request.asset != null)
                {
                    if (progress != null)
                    {
                        progress(1.0f);
                    }

                    // Caching only happens in play mode, matching the lookup guard above. The
                    // entry is stored under the bare Resources path with the caller's category.
                    if (Application.isPlaying)
                    {
                        s_assetCaches.Add(path, new ResourcesAssetCache(cacheCategory, request.asset) );
                    }

                    // The success completion is deferred to the second pass after caching. The
                    // failure branch below completes in the same pass.
                    _DelayActionWithFrameCount(() =>
                    {
                        completion(Result<UnityEngine.Object>.NewWithAsset(path, request.asset));

                    }, 1);

                }
                else
                {
                    completion(Result<UnityEngine.Object>.NewWithAsset(path, null));
                }

                return false;
            }
            else
            {
                if (progress != null)
                {
                    progress(request.progress);
                }

                return true;
            }
        });
    }

    public static void Load<T>( string path, OnCompletion<T> completion )
        where T : UnityEngine.Object
    {
        Load( typeof( T ), path, delegate( Result<UnityEngine.Object> result )
        {
            completion( Result<T>.NewWithAsset( path, result.asset as T ) );
        } );
    }

    /// <summary>
    /// Forced categories use the full directory part of path: "ui/icon" has the category "ui". When
    /// that category is listed, the requested mode is replaced by AssetBundles.
    /// </summary>
    public static LoadHandle LoadAsync<T>(string path, LoadMode mode, OnCompletion<T> completion, OnProgress progress = null, string cacheCategory = null)
        where T : UnityEngine.Object
    {
        if (UUSetting.instance != null && UUSetting.instance.assetBundleSetting.enabledForcedUseCategories)
        {
            string category = Path.GetDirectoryName(path);
            if (UUSetting.instance.assetBundleSetting.forcedUseCategories.Contains(category))
            {
                mode = LoadMode.AssetBundles;
            }
        }

        LoadHandle handle = LoadHandle.New();

        switch (mode)
        {
        case LoadMode.AssetBundles:
            {
                LoadAssetBundle<T>(handle, path, completion, progress, cacheCategory);
                break;
            }
        case LoadMode.Resources:
            {
                LoadResourceAsync<T>(handle, path, completion, progress, cacheCategory);
                break;
            }
        case LoadMode.Both:
            {
                // Only paths that begin with "http" are downloaded directly. Only Texture,
                // Texture2D and AudioClip can be built from the response; any other type completes
                // with Error.
                if (path.IndexOf("http") == 0)
                {
                    Download(handle, path, delegate( ResultCode code, UnityEngine.WWW www)
                    {
                        // Download disposes the WWW right after this callback returns, so the
                        // texture or clip has to be read here.
                        if (www != null)
                        {
                            if (typeof(T) == typeof(Texture) || typeof(T) == typeof(Texture2D))
                            {
                                completion(Result<T>.NewWithAsset(path, code, www.texture as T));
                            }
                            else if (typeof(T) == typeof(AudioClip))
                            {
                                completion(Result<T>.NewWithAsset(path, code, www.audioClip as T));
                            }
                            else
                            {
                                completion(Result<T>.NewWithAsset(path, ResultCode.Error));
                            }
                        }
                        else
                        {
                            completion(Result<T>.NewWithAsset(path, code));
                        }
                    }, progress);
                }
                else
                {
                    // Resources is tried first. A null asset falls through to the bundle pipeline
                    // with the same handle, so a cancel reaches whichever stage is running.
                    LoadResourceAsync<T>(handle, path, delegate( Result<T> result )
                    {
                        if ( result.asset != null )
                        {
                            completion( result );
                        }
                        else
                        {
                            LoadAssetBundle<T>(handle, path, completion, progress, cacheCategory);
                        }
                    }, progress, cacheCategory);
                }

                break;
            }
        }

        return handle;
    }

    public static void LoadResourceAsync<T>(string path, OnCompletion<T> completion, OnProgress progress = null, string cacheCategory = null)
        where T : UnityEngine.Object
    {
        LoadResourceAsync<T>(UUAsyncHandle.New(), path, completion, progress, cacheCategory);
    }

    public static void LoadResourceAsync<T>(UUIAsyncHandle handle, string path, OnCompletion<T> completion, OnProgress progress = null, string cacheCategory = null)
        where T : UnityEngine.Object
    {
        LoadResourceAsync(handle, typeof(T), path, delegate( Result<UnityEngine.Object> result )
        {
            completion( Result<T>.NewWithAsset( path, result.asset as T ) );
        }, progress, cacheCategory);
    }


    /// <summary>
    /// Reads a whole file into memory without blocking a frame. The array is sized from the file
    /// length, and each call of the time-sliced loop reads up to 1 MiB. An empty file completes
    /// with Success and an empty array on the first pass.
    /// </summary>
    public static void LoadAsync( string path, System.Action<ResultCode, byte[]> completion, OnProgress progress = null )
    {
        FileStream fs;

        try
        {
            // An open failure completes synchronously with Error and null bytes, before any loop
            // is scheduled.
            fs = new FileStream( path, FileMode.Open );
        }
        catch ( System.Exception e )
        {
            completion( ResultCode.Error, null );
            return;
        }

        BinaryReader sr = new BinaryReader(fs);
        byte[] readBytes = new byte[fs.Length];
        int readByte = 0;
        _LoopWithTimeSpan(() =>
        {
            if (progress != null)
            {
                progress((float)fs.Position / (float)fs.Length);
            }
            if (fs.Position >= fs.Length)
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if (fs != null)
                {
                    fs.Dispose();
                }
                completion(ResultCode.Success, readBytes);
                return false;
            }

            try
            {
                int readSize = 1024 * 1024;
                // The chunk is clamped to the space left in the array. Example for a 2.5 MiB file:
                // 1 MiB, then 1 MiB, then 0.5 MiB, after which Position reaches Length.
                if (readSize + readByte > readBytes.Length)
                {
                    readSize = readBytes.Length - readByte;
                }
                int readSizeNow = sr.Read(readBytes, readByte, readSize);
                readByte += readSizeNow;
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogErrorFormat("[UUResources] LoadAsync : Error \"{0}\"", e.Message);

                sr.Close();
                fs.Dispose();
                completion(ResultCode.Error, null);
                return false;
            }

            return true;
        });
    }

    /// <summary>
    /// Polls a WWW request. A cancel is checked before the timeout and before completion on every
    /// pass, and every finishing path disposes the request. Success hands the WWW itself to
    /// completion; all other codes pass null.
    /// </summary>
    private static void Download(UUIAsyncHandle handle, string path, System.Action<ResultCode, UnityEngine.WWW> completion, OnProgress progress = null)
    {
        if (progress != null)
        {
            progress(0.0f);
        }

        double endTime = GetTimeSinceStartup() + TimeOutTime;
        float pv = 0.0f;
        UnityEngine.WWW request = new UnityEngine.WWW(path);
        _Loop(() =>
        {
            if (handle.isCancel)
            {
                request.Dispose();
                LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] Download : Cancel \"{0}\"", path);
                if (completion != null)
                {
                    completion(ResultCode.Cancel, null);
                }
                return false;
            }

            // Any rise in progress resets the deadline, so only a stalled transfer times out.
            if (pv < request.progress)
            {
                pv = request.progress;
                endTime = GetTimeSinceStartup() + TimeOutTime;
            }

            if (endTime < GetTimeSinceStartup())
            {
                LogDetailFormat(UUDebug.LogType.Warning, "[UUResources] Download : TimeOut \"{0}\"", path);
                if (completion != null)
                {
                    completion(ResultCode.TimeOut, null);
                }

                request.Dispose();

                return false;
            }
            else
            {
                if (request.isDone)
                {
                    if (request.error == null)
                    {
                        if (progress != null)
                        {
                            progress(1.0f);
                        }

                        LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] Download : Success \"{0}\"", path);
                        if (completion != null)
                        {
                            completion(ResultCode.Success, request);
                        }

                    }
                    else
                    {
                        if (progress != null)
                        {
                            progress(request.progress);
                        }

                        LogDetailFormat(UUDebug.LogType.Error, "[UUResources] Download : Error \"{0}\"", path);
                        if (completion != null)
                        {
                            completion(ResultCode.Error, null);
                        }
                    }

                    request.Dispose();

                    return false;
                }
                else
                {
                    if (progress != null)
                    {
                        progress(request.progress);
                    }

                    return true;
                }
            }
        });
    }

    /// <summary>
    /// Same polling as the WWW overload, but on success the body's CRC32 is computed on a
    /// background task and compared with crc. A match passes the bytes with Success; a mismatch
    /// passes null with CRCMismatch.
    /// </summary>
    private static void Download(UUIAsyncHandle handle, string path, uint crc, System.Action<ResultCode, byte[]> completion, OnProgress progress = null)
    {
        if (progress != null)
        {
            progress(0.0f);
        }

        double endTime = GetTimeSinceStartup() + TimeOutTime;
        float pv = 0.0f;
        UnityEngine.WWW request = new UnityEngine.WWW(path);
        _Loop(() =>
        {
            if (handle.isCancel)
            {
                request.Dispose();
                LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] Download : Cancel \"{0}\"", path);
                if (completion != null)
                {
                    completion(ResultCode.Cancel, null);
                }
                return false;
            }

            if (pv < request.progress)
            {
                pv = request.progress;
                endTime = GetTimeSinceStartup() + TimeOutTime;
            }

            if (endTime < GetTimeSinceStartup())
            {
                LogDetailFormat(UUDebug.LogType.Warning, "[UUResources] Download : TimeOut \"{0}\"", path);
                if (completion != null)
                {
                    completion(ResultCode.TimeOut, null);
                }

                request.Dispose();

                return false;
            }
            else
            {
                if (request.isDone)
                {
                    if (request.error == null)
                    {
                        uint downloadCrc = 0;

                        // The bytes are copied out before the request is disposed, and the
                        // background task reads only this array.
                        byte[] bytes = request.bytes;

                        Action getCrc32 = () =>
                        {
                            CRC32 crc32 = new CRC32();
                            downloadCrc = (uint)crc32.GetCrc32(new MemoryStream(bytes));
                        };

                        var getCrc32AR = System.Threading.Tasks.Task.Run(getCrc32);
                        // The outer loop returns false right after scheduling this inner loop. The
                        // inner loop finishes the download once the CRC task completes and
                        // disposes the request only after the comparison.
                        _Loop(() =>
                        {
                            if (getCrc32AR.IsCompleted)
                            {
                                // The task has already completed here, so Wait returns at once, or
                                // rethrows as an AggregateException if the CRC computation
                                // faulted.
                                getCrc32AR.Wait();
                                getCrc32AR = null;
                                getCrc32 = null;

                                if (downloadCrc == crc)
                                {
                                    if (progress != null)
                                    {
                                        progress(1.0f);
                                    }

                                    LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] Download : Success \"{0}\"", path);
                                    if (completion != null)
                                    {
                                        completion(ResultCode.Success, bytes);
                                    }
                                }
                                else
                                {
                                    if (progress != null)
                                    {
                                        progress(request.progress);
                                    }

                                    LogDetailFormat(UUDebug.LogType.Error, "[UUResources] Download : CRC Mismatch \"{0}\"", path);
                                    if (completion != null)
                                    {
                                        completion(ResultCode.CRCMismatch, null);
                                    }
                                }

                                request.Dispose();

                                return false;
                            }

                            return true;
                        });
                    }
                    else
                    {
                        if (progress != null)
                        {
                            progress(request.progress);
                        }

                        LogDetailFormat(UUDebug.LogType.Error, "[UUResources] Download : Error \"{0}\"", path);
                        if (completion != null)
                        {
                            completion(ResultCode.Error, null);
                        }

                        request.Dispose();
                    }

                    return false;
                }
                else
                {
                    if (progress != null)
                    {
                        progress(request.progress);
                    }

                    return true;
                }
            }
        });
    }

	/// <summary>
	/// Writes go to the disabled flag of the current collection. CleanupAssetBundleCaches replaces
	/// the collection, and the replacement starts enabled.
	/// </summary>
	public static bool isAssetCacheEnabled
	{
		get { return !s_assetCaches.disabled; }
		set { s_assetCaches.disabled = !value; }
	}

	/// <summary>
	/// Moves the entries whose category equals category (null matches entries created without a
	/// category) out of the shared cache without unloading them. Keys are gathered first and
	/// removed afterwards because a Dictionary cannot change while it is being enumerated.
	/// </summary>
	public static Dictionary<string, AssetCache> ExtractionAssetBundleCaches( string category = null )
    {
        Dictionary<string, AssetCache> dic = new Dictionary<string, AssetCache>();

        foreach (var pair in s_assetCaches)
        {
            if (pair.Value.cacheCategory == category)
            {
                dic.Add(pair.Key, pair.Value);
            }
        }

        foreach (var pair in dic )
        {
            s_assetCaches.Remove(pair.Key);
        }

        return dic;
    }

    /// <summary>
    /// Finds the first entry whose asset is this exact object and detaches it without unloading.
    /// The method returns right after the removal, so enumeration never continues past the change.
    /// Without a match, it returns default with a null key and value.
    /// </summary>
    public static KeyValuePair<string, AssetCache> ExtractionAssetBundleCache( UnityEngine.Object asset )
    {
        if (asset != null)
        {
            foreach (var pair in s_assetCaches)
            {
                if (pair.Value.asset == asset)
                {
                    s_assetCaches.Remove(pair.Key);
                    return pair;
                }
            }
        }

        return default(KeyValuePair<string, AssetCache>);
    }

    /// <summary>
    /// Only entries that still hold an AssetBundle are re-added. Resources entries and pack markers
    /// passed here are dropped.
    /// </summary>
    public static void InjectionAssetBundleCache(KeyValuePair<string, AssetCache> pair)
    {
        if (pair.Value != null && pair.Value.assetBundle != null)
        {
            s_assetCaches.Add(pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// Each matching entry is unloaded, then removed in a second pass, for the same enumeration
    /// reason as ExtractionAssetBundleCaches.
    /// </summary>
    private static void RemoveAssetBundleCaches( AssetCaches caches, string category = null )
    {
        List<string> removeLists = new List<string>();

        foreach ( var pair in caches )
        {
            if ( pair.Value.cacheCategory == category )
            {
                pair.Value.Unload();
                removeLists.Add( pair.Key );
            }
        }

        foreach ( string key in removeLists )
        {
            caches.Remove( key );
        }
    }

    public static void RemoveAssetBundleCaches( string category = null )
    {
        RemoveAssetBundleCaches( s_assetCaches, category );
    }

    /// <summary>
    /// Every entry is unloaded, including entries of other categories. Replacing the collection
    /// also clears a disabled state.
    /// </summary>
    public static void CleanupAssetBundleCaches()
    {
        foreach ( var pair in s_assetCaches )
        {
            pair.Value.Unload();
        }

        s_assetCaches = new AssetCaches();
    }

    private static void LoadAssetBundle<T>(UUIAsyncHandle handle, string path, OnCompletion<T> completion, OnProgress progress = null, string cacheCategory = null)
        where T : UnityEngine.Object
    {
        DoLoadAssetBundle(handle, path, completion, progress, cacheCategory);
    }

    /// <summary>
    /// The manifest step of a bundle load. On Success, the info goes to LoadAssetBundleWithInfo and
    /// the Object result is cast to T. CRC mismatches retry one pass later with retryCount + 1.
    /// TimeOut, Error and exhausted CRC retries go to onError.
    /// </summary>
    private static void DoLoadAssetBundle<T>(UUIAsyncHandle handle, string path, OnCompletion<T> completion, OnProgress progress = null, string cacheCategory = null, int retryCount = 0)
        where T : UnityEngine.Object
    {
        GetManifest(handle, path, (code, info) =>
        {
            Action< string > retryAction = retryMessage =>
            {
                InvokeOnError(code, retryMessage, () =>
                {
                    if (completion != null)
                    {
                        completion(Result<T>.NewWithAsset(path, code));
                    }

                }, () =>
                {
                    // The retry from onError starts again with retryCount at 0, so a retried load
                    // gets a fresh set of automatic CRC retries.
                    DoLoadAssetBundle(handle, path, completion, progress, cacheCategory);

                });
            };

            switch (code)
            {
            case ResultCode.Success:
                {
                    LoadAssetBundleWithInfo(handle, info, (Result<UnityEngine.Object> result) =>
                    {
                        completion(result.ConvertType<T>());

                    }, progress, cacheCategory, 0);

                    break;
                }
            case ResultCode.Cancel:
                {
                    if ( completion != null )
                    {
                        completion( Result<T>.NewWithAsset( path, code ) );
                    }
                    break;
                }
            case ResultCode.CRCMismatch:
                {
                    if ( retryCount < RetryMaxCountForCRCMismatch )
                    {
						_DelayActionWithFrameCount( () =>
						{
							DoLoadAssetBundle(handle, path, completion, progress, cacheCategory, retryCount + 1);
						}, 1 );
                    }
                    else
                    {
						retryAction(string.Format("LoadManifest CRC Mismatch \"{0}\"", path));
                    }

                    break;
                }
            case ResultCode.TimeOut:
                {
                    retryAction(string.Format("LoadManifest TimeOut \"{0}\"", path));
                    break;
                }
            case ResultCode.Error:
                {
                    retryAction(string.Format("LoadManifest Error \"{0}\"", path));
                    break;
                }
            }
        }, 0);
    }

    /// <summary>
    /// Resolving the storage path and decoding the base64 manifest run on a background task. The
    /// polling loop then continues on the main thread with the overload that takes the parsed
    /// values.
    /// </summary>
    private static void LoadAssetBundleWithInfoFromStorage(UUIAsyncHandle handle, IAssetBundleInfo info, OnCompletion<UnityEngine.Object> completion, OnProgress progress = null, string cacheCategory = null, int retryCount = 0)
    {
        string storagePath = null;
        AssetBundleManifestData manifestData = null;

        Action parseAction = () =>
        {
            storagePath = GetAssetBundleStoragePath(info.groupName, info.name);
            manifestData = ManifestData.NewWithBase64String<AssetBundleManifestData>(info.manifest);
        };

        var parseAR = System.Threading.Tasks.Task.Run(parseAction);

        _Loop(() =>
        {
            if (parseAR.IsCompleted)
            {
                LoadAssetBundleWithInfoFromStorage(handle, info, storagePath, manifestData, completion, progress, cacheCategory, retryCount);
                return false;
            }

            return true;
        });
    }

    /// <summary>
    /// Loads a bundle file from storage and fetches its pack first when the file is absent. The
    /// retryCount limit of 3 applies to both retry cases below.
    /// </summary>
    private static void LoadAssetBundleWithInfoFromStorage(UUIAsyncHandle handle, IAssetBundleInfo info, string storagePath, AssetBundleManifestData manifestData, OnCompletion<UnityEngine.Object> completion, OnProgress progress = null, string cacheCategory = null, int retryCount = 0)
    {
        if (File.Exists(storagePath))
        {
            LoadAssetBundle(handle, "file://" + storagePath, info, manifestData, (Result<UnityEngine.Object> result) =>
            {
                switch (result.code)
                {
                    // A file that exists but cannot be opened as a bundle is deleted, and the load
                    // is retried two passes later. With the file gone, the retry takes the
                    // missing-file branch and downloads the pack again.
                    case ResultCode.LoadAssetBundleFromFileError:
                        {
                            if (retryCount < 3)
                            {
                                _DelayActionWithFrameCount(() =>
                                {
                                    LogDetailFormat(UUDebug.LogType.Warning, "[UUResources] LoadAssetBundleWithInfo : Delete \"{0}\"", storagePath);
                                    try
                                    {
                                        File.Delete(storagePath);
                                    }
                                    catch (Exception e)
                                    {
                                        LogDetailFormat(UUDebug.LogType.Error, "[UUResources] LoadAssetBundleWithInfo : Error Delete \"{0}\"", e.Message);
                                    }

                                    _DelayActionWithFrameCount(() =>
                                    {
                                        LoadAssetBundleWithInfoFromStorage(handle, info, storagePath, manifestData, completion, progress, cacheCategory, retryCount + 1);
                                    }, 1);
                                }, 1);
                            }
                            else
                            {
                                completion(result);
                            }

                            break;
                        }
                    // CacheError means another request for the same bundle failed while this one
                    // was waiting on its cache entry. The retry keeps the file and tries again one
                    // pass later.
                    case ResultCode.CacheError:
                        {
                            if (retryCount < 3)
                            {
                                _DelayActionWithFrameCount(() =>
                                {
                                    LoadAssetBundleWithInfoFromStorage(handle, info, storagePath, manifestData, completion, progress, cacheCategory, retryCount + 1);
                                    
                                }, 1);
                            }
                            else
                            {
                                completion(result);
                            }

                            break;
                        }

                    default:
                        {
                            completion(result);
                            break;
                        }
                }

            }, progress, cacheCategory);
        }
        else
        {
            // The pack marker is keyed by group plus pack path, so bundles from one pack share a
            // single download. A marker that has already finished is stale, so it is removed and
            // the code falls through to start a fresh download.
            var packCacheKey = Path.Combine(info.groupName, info.path);
            AssetCache cache;
            if (s_assetCaches.TryGetValue(packCacheKey, out cache))
            {
                if ( cache.isLoaded )
                {
                    s_assetCaches.Remove( packCacheKey );
                }
                else
                {
                    _Loop(() =>
                    {
                        if (!cache.isLoaded)
                        {
                            if (progress != null)
                            {
                                // While another request is fetching the pack, this request reports
                                // its progress scaled into 0 to 0.9. The final 0.1 is left for
                                // opening the bundle file.
                                progress(cache.progress * 0.9f);
                            }

                            return true;
                        }

                        if (cache.resultCode == ResultCode.Success)
                        {
                            if (File.Exists(storagePath))
                            {
                                _DelayActionWithFrameCount(() =>
                                {
                                    LoadAssetBundleWithInfoFromStorage(handle, info, storagePath, manifestData, completion, (pv) =>
                                    {
                                        if (progress != null)
                                        {
                                            // Progress from opening the file is mapped into the
                                            // last tenth: pv 0.5 reports 0.95.
                                            progress(0.9f + (pv * 0.1f));
                                        }

                                    }, cacheCategory, retryCount);

                                }, 1);
                            }
                            else
                            {
                                completion(Result<UnityEngine.Object>.NewWithAsset(storagePath, ResultCode.Error));
                            }
                        }
                        else
                        {
                            completion(Result<UnityEngine.Object>.NewWithAsset(storagePath, cache.resultCode));
                        }

                        return false;
                    });
                    
                    return;
                }
            }

            // The marker is registered before the manifest request starts, so other bundles of the
            // same pack requested meanwhile wait on it instead of downloading it again.
            cache = new AssetBundlePackCache(cacheCategory);
            s_assetCaches.Add(packCacheKey, cache);

            // The pack's own manifest is fetched from groupName combined with info.path, and it
            // supplies the pack's CRC and contents for LoadAssetBundlePack.
            GetManifest(handle, Path.Combine(info.groupName, info.path), (code, packInfo) =>
            {
                switch (code)
                {
                    case ResultCode.Success:
                        {
                            LoadAssetBundlePack(handle, packInfo, (packResultCode) =>
                            {
                                cache.progress = 1.0f;

                                switch (packResultCode)
                                {
                                    case ResultCode.Success:
                                        {
                                            // On success the marker stays in the cache marked
                                            // Success until a later request finds it finished and
                                            // removes it.
                                            cache.resultCode = ResultCode.Success;

                                            if (File.Exists(storagePath))
                                            {
                                                _DelayActionWithFrameCount(() =>
                                                {
                                                    LoadAssetBundleWithInfoFromStorage(handle, info, storagePath, manifestData, completion, (pv) =>
                                                    {
                                                        if (progress != null)
                                                        {
                                                            progress(0.9f + (pv * 0.1f));
                                                        }
                                                        
                                                    }, cacheCategory, retryCount);

                                                }, 1);
                                            }
                                            else
                                            {
                                                // The pack expanded but did not produce this
                                                // bundle's file, so the marker is dropped and the
                                                // request fails with Error.
                                                s_assetCaches.Remove(packCacheKey);
                                                completion(Result<UnityEngine.Object>.NewWithAsset(storagePath, ResultCode.Error));
                                            }

                                            break;
                                        }

                                    default:
                                        {
                                            cache.resultCode = packResultCode;

                                            s_assetCaches.Remove(packCacheKey);

                                            completion(Result<UnityEngine.Object>.NewWithAsset(storagePath, packResultCode));
                                            break;
                                        }
                                }

                            }, (pv) =>
                            {
                                cache.progress = pv;
                                if (progress != null)
                                {
                                    // Download and expansion map into 0 to 0.9: pack progress 0.5
                                    // reports 0.45.
                                    progress(pv * 0.9f);
                                }

                            }, false, 0);

                            break;
                        }

                    default:
                        {
                            // Failure codes remove the marker so that a later request can start
                            // the pack again.
                            s_assetCaches.Remove(packCacheKey);

                            completion(Result<UnityEngine.Object>.NewWithAsset(storagePath, code));
                            break;
                        }
                }
            }, 0);
        } 
    }

    private static void LoadAssetBundleWithInfo(UUIAsyncHandle handle, IAssetBundleInfo info, OnCompletion<UnityEngine.Object> completion, OnProgress progress = null, string cacheCategory = null, int retryCount = 0)
    {
        LogDetailFormat( UUDebug.LogType.Normal, "[UUResources] LoadAssetBundleWithInfo : Start package=\"{0}\" asset=\"{1}\"", info.path, Path.Combine( info.groupName, info.name ) );

        string ext = Path.GetExtension( info.name );
        // Names with a ".uupk" extension are packs to download and expand. Their result carries a
        // code and no asset. Everything else is loaded as a bundle file from storage.
        if (ext != ".uupk")
        {
            LoadAssetBundleWithInfoFromStorage(handle, info, completion, progress, cacheCategory, retryCount);
        }
        else
        {
            var packCacheKey = Path.Combine( info.groupName, info.name );

            AssetCache cache;
            // An existing pack entry is awaited whether or not it has finished, and its code is
            // reported one pass after it finishes. A pack expanded successfully in this run
            // therefore completes at once while its entry stays cached.
            if ( s_assetCaches.TryGetValue( packCacheKey, out cache ) )
            {
                _Loop( () =>
                {
                    if ( progress != null )
                    {
                        progress( cache.progress );
                    }

                    if ( !cache.isLoaded )
                    {
                        return true;
                    }

                    _DelayActionWithFrameCount( () =>
                    {
                        completion( Result<UnityEngine.Object>.NewWithAsset( info.path, cache.resultCode ) );

                    }, 1 );

                    return false;
                } );

                return;
            }

            cache = new AssetBundlePackCache(cacheCategory);
            s_assetCaches.Add(packCacheKey, cache);

            LoadAssetBundlePack(handle, info, (packCode) =>
            {
                cache.progress = 1.0f;

                switch (packCode)
                {
                    case ResultCode.Success:
                        {
                            cache.resultCode = ResultCode.Success;

                            completion( Result<UnityEngine.Object>.NewWithAsset( info.path, ResultCode.Success ) );
                            break;
                        }
                    default:
                        {
                            cache.resultCode = packCode;

                            // Failed packs leave the cache so that a later call downloads them
                            // again.
                            s_assetCaches.Remove(packCacheKey);

                            completion( Result<UnityEngine.Object>.NewWithAsset(info.path, packCode));
                            break;
                        }
                }

            }, (pv) =>
            {
                cache.progress = pv;
                if ( progress != null )
                {
                    progress( pv );
                }

            }, false, 0);
        }
    }

	public static string GetAssetBundleStoragePath( string path )
    {
        // Splits a "group/name" path into the two arguments of the main overload.
        return GetAssetBundleStoragePath(Path.GetDirectoryName( path ), Path.GetFileName( path ));
    }

	public static string GetAssetBundleNamePath(string name)
    {
        return Path.Combine( GetAssetBundleNameDirectory( name ), name );
    }

	public static string GetAssetBundleNameDirectory(string name)
    {
        // Sharding directory made of the name's first two characters: "abcdef" gives "a/b". Names
        // shorter than two characters make Substring throw.
        return Path.Combine( name.Substring(0, 1), name.Substring(1, 1) );
    }

	public static bool ExistsAssetBundleStorage()
    {
        return Directory.Exists(assetBundleRootDirectory);
    }

	/// <summary>
	/// Computed once from the device's asset-bundle directory and the encryption setting, then kept
	/// for the rest of the run.
	/// </summary>
	public static string assetBundleRootDirectory
    {
        get {
            if ( s_assetBundleRootDirectory == null )
            {
                s_assetBundleRootDirectory = UU.FileUtility.GetPersistentFilePath( UU.DeviceInfo.assetBundleDirectory, UU.AssetBundle.Config.EncryptStorage );
            }
            return s_assetBundleRootDirectory;
        }
    }

	/// <summary>
	/// Builds the storage path for a bundle. Extensions are peeled off, only the base name is
	/// encrypted, and the extensions are put back in their original order. Example: "foo.uupk.ver"
	/// collects ".ver" and then ".uupk", keeps the base "foo" (encrypted when EncryptStorage is
	/// set) and rebuilds "foo.uupk.ver".
	/// </summary>
	public static string GetAssetBundleStoragePath(string groupName, string name)
    {
        List<string> exts = new List<string>();
        while (true)
        {
            string ext = Path.GetExtension(name);
            if (string.IsNullOrEmpty(ext))
            {
                break;
            }

            exts.Add(ext);
            name = Path.GetFileNameWithoutExtension(name);
        }

        if (UU.AssetBundle.Config.EncryptStorage)
        {
            groupName = UU.FileUtility.MakeEncryptString(groupName);
            name = UU.FileUtility.MakeEncryptString(name);
        }

        for ( int i = exts.Count - 1; 0 <= i; --i )
        {
            name += exts[i];
        }

        // The result has the form root/group/first-character/second-character/name, with the
        // sharding taken from the possibly encrypted name.
        return Path.Combine(Path.Combine(assetBundleRootDirectory, groupName), GetAssetBundleNamePath(name));
    }

	public static string GetAssetBundleVersionStoragePath(string groupName, string name)
    {
        // The version file sits beside the bundle under the same name plus ".ver", so it is
        // sharded and encrypted in the same way.
        return GetAssetBundleStoragePath(groupName, name + ".ver");
    }

	public static string GetAssetBundleVersionStoragePath(IAssetBundleInfo info)
    {
        return GetAssetBundleVersionStoragePath(info.groupName, info.name);
    }

	public static int ReadAssetBundleVersion(string groupName, string name)
    {
        return ReadAssetBundleVersion( GetAssetBundleVersionStoragePath(groupName, name) );
    }

	/// <summary>
	/// Returns -1 only when the file cannot be read. int.TryParse writes 0 to its out value on
	/// failure, so a readable file whose text is not a number yields 0.
	/// </summary>
	public static int ReadAssetBundleVersion( string path )
    {
        int ret = -1;

        string sr;
        if (UU.FileUtility.ReadString(path, out sr, UU.AssetBundle.Config.EncryptStorage))
        {
            int.TryParse(sr, out ret);
        }

        return ret;
    }

    /// <summary>
    /// Downloads and expands a pack. The manifest, the version path and the stored version are
    /// prepared on a background task first. Download progress maps to 0 to 0.5 and expansion to 0.5
    /// to 1. The stored version is rewritten only after a successful expansion with a newer
    /// version.
    /// </summary>
    private static void LoadAssetBundlePack( UUIAsyncHandle handle, IAssetBundleInfo info, Action< ResultCode> completion, OnProgress progress, bool versionCheck, int retryCount = 0 )
    {
        AssetBundlePack pack = null;
        string versionPath = null;
        int currentVersion = -1;

        Action parseAction = () =>
        {
            pack = AssetBundlePack.NewWithBase64String(info.manifest);
            versionPath = GetAssetBundleVersionStoragePath(info);
            currentVersion = ReadAssetBundleVersion(versionPath);
        };

        var parseAR = System.Threading.Tasks.Task.Run(parseAction);

        _Loop(() =>
        {
            if (!parseAR.IsCompleted)
            {
                return true;
            }

            // With versionCheck set and a stored version at least as new, nothing is downloaded.
            // Progress 1 is reported one pass later and Success one pass after that. Every call in
            // this class passes false.
            if (versionCheck && info.version <= currentVersion)
            {
                LogDetailFormat(UUDebug.LogType.Warning, "[UUResources] LoadAssetBundlePack : Low version request. \"{0}\"", info.path);

                _DelayActionWithFrameCount(() =>
                {
                    if (progress != null)
                    {
                        progress(1.0f);
                    }

                    _DelayActionWithFrameCount(() =>
                    {
                        completion(ResultCode.Success);

                    }, 1);

                }, 1);
            }
            else
            {
                LogDetailFormat( UUDebug.LogType.Normal, "[UUResources] LoadAssetBundlePack : Start \"{0}\"", info.path );

                Download(
                    handle,
                    info.path,
                    pack.crc,
                    (code, bytes) =>
                {
                    if (bytes != null)
                    {
                        ulong storage = DeviceInfo.availableStorage;
                        ulong size = (ulong)bytes.LongLength;
                        ulong margin = 100 * 1024 * 1024;

                        // The pack must fit with 100 MiB to spare: a 30 MiB pack needs more than
                        // 130 MiB free. Otherwise StorageShortage goes to onError with no retry
                        // action, and completion runs only when finishAction is invoked.
                        if (size + margin >= storage)
                        {
                            InvokeOnError(ResultCode.StorageShortage, string.Format("DownloadPack StorageShortage \"{0}\"", info.path), () =>
                            {
                                if (completion != null)
                                {
                                    completion(ResultCode.StorageShortage);
                                }

                            }, null);
                            return;
                        }

                        LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] ExpansionPack : Start \"{0}\"", info.path);
                        // The expansion step from AssetBundlePack runs time-sliced, about 33 ms of
                        // work per pass, until it returns false.
                        _LoopWithTimeSpan(

                            AssetBundlePack.GetExpansionProc(
                                    handle,
                                    info,
                                    bytes,
                                    (expansionCode, error) =>
                                    {
                                        switch (expansionCode)
                                        {
                                            case AssetBundlePack.ResultCode.Success:
                                                {
                                                    LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] ExpansionPack : Success \"{0}\"", info.path);

                                                    if (info.version > currentVersion)
                                                    {
                                                        // The version is written on a background task, and
                                                        // completion waits until the write task finishes.
                                                        Action writeString = () =>
                                                        {
                                                            FileUtility.WriteString(
                                                                versionPath,
                                                                info.version.ToString(),
                                                                UU.AssetBundle.Config.EncryptStorage,
                                                                false);
                                                        };

                                                        var writeStringAR = System.Threading.Tasks.Task.Run(writeString);

                                                        _Loop(() =>
                                                        {
                                                            if (writeStringAR.IsCompleted)
                                                            {
                                                                completion(ResultCode.Success);
                                                                return false;
                                                            }

                                                            return true;
                                                        });
                                                    }
                                                    else
                                                    {
                                                        completion(ResultCode.Success);
                                                    }

                                                    break;
                                                }
                                            case AssetBundlePack.ResultCode.Error:
                                                {
                                                    LogDetailFormat(UUDebug.LogType.Error, "[UUResources] ExpansionPack : Error \"{0}\" {1}", info.path, error);
                                                    completion(ResultCode.PackageExpansionError);
                                                    break;
                                                }
                                            case AssetBundlePack.ResultCode.Cancel:
                                                {
                                                    LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] ExpansionPack : Cancel \"{0}\" {1}", info.path, error);
                                                    completion(ResultCode.Cancel);
                                                    break;
                                                }
                                        }

                                    }, (pv) =>
                                    {
                                        // Expansion fills the upper half of the progress: pv 0.4
                                        // reports 0.7.
                                        progress(0.5f + (pv * 0.5f));

                                    }, UU.AssetBundle.Config.EncryptStorage), 1/30.0f);
                    }
                    else
                    {
                        Action< string > retryAction = retryMessage =>
                        {
                            InvokeOnError( code, retryMessage, () =>
                            {
                                if ( completion != null )
                                {
                                    completion( code );
                                }

                            }, () =>
                            {
                                // A retry from onError restarts the whole pack step, parse
                                // included, with retryCount at 0.
                                LoadAssetBundlePack( handle, info, completion, progress, versionCheck, 0 );
                            } );
                        };

                        switch ( code )
                        {
                            case ResultCode.CRCMismatch:
                                {
                                    if (retryCount < RetryMaxCountForCRCMismatch)
                                    {
										_DelayActionWithFrameCount( () =>
										{
											LoadAssetBundlePack( handle, info, completion, progress, versionCheck, retryCount + 1 );
										}, 1 );
                                    }
                                    else
                                    {
                                        retryAction( string.Format( "DownloadPack CRC Mismatch \"{0}\"", info.path ) );
                                    }

                                    break;
                                }
                            case ResultCode.TimeOut:
                                {
                                    retryAction( string.Format( "DownloadPack TimeOut \"{0}\"", info.path ) );
                                    break;
                                }
                            case ResultCode.Error:
                                {
                                    retryAction( string.Format( "DownloadPack Error \"{0}\"", info.path ) );
                                    break;
                                }
                            case ResultCode.Cancel:
                                {
                                    LogDetailFormat( UUDebug.LogType.Normal, "[UUResources] DownloadPack : Cancel \"{0}\"", info.path );
                                    if ( completion != null )
                                    {
                                        completion( code );
                                    }
                                    break;
                                }
                        }
                    }

                }, (pv) =>
                {
                    progress(pv * 0.5f);
                });
            }

            // The parse wait always ends here. The download, expansion and retries continue in
            // their own callbacks and loops.
            return false;
        });
    }

    /// <summary>
    /// Opens one bundle with caching keyed by groupName/name. An entry that holds a bundle
    /// completes synchronously. An entry without a bundle is still loading and is polled: Success
    /// gives the cached asset, Cancel passes through, and any other code becomes CacheError, which
    /// the storage loader retries.
    /// </summary>
    private static void LoadAssetBundle(UUIAsyncHandle handle, string path, IAssetBundleInfo info, AssetBundleManifestData manifestData, OnCompletion<UnityEngine.Object> completion, OnProgress progress, string cacheCategory)
    {
        AssetCache cache;
        string cacheKey = Path.Combine(info.groupName, info.name);
        if (s_assetCaches.TryGetValue(cacheKey, out cache))
        {
            if ( cache.assetBundle != null )
            {
                if (progress != null)
                {
                    progress(1.0f);
                }

                LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadAssetBundle : Success Cache \"{0}\"", path);
                if (completion != null)
                {
                    completion(Result<UnityEngine.Object>.NewWithAsset(path, ResultCode.Success, cache.asset));
                }
            }
            else
            {
                _Loop(() =>
                {
                    if (!cache.isLoaded)
                    {
                        if (progress != null)
                        {
                            progress(cache.progress);
                        }

                        return true;
                    }

                    switch (cache.resultCode)
                    {
                        case ResultCode.Success:
                            {
                                if (progress != null)
                                {
                                    progress(1.0f);
                                }

                                LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadAssetBundle : Success WaitCache \"{0}\"", path);
                                if (completion != null)
                                {
                                    completion(Result<UnityEngine.Object>.NewWithAsset(path, ResultCode.Success, cache.asset));
                                }

                                break;
                            }
                        case ResultCode.Cancel:
                            {
                                LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadAssetBundle : Cancel WaitCache \"{0}\"", path);
                                if (completion != null)
                                {
                                    completion(Result<UnityEngine.Object>.NewWithAsset(path, ResultCode.Cancel, null));
                                }
                                break;
                            }
                        default:
                            {
                                LogDetailFormat(UUDebug.LogType.Error, "[UUResources] LoadAssetBundle : Error WaitCache \"{0}\"", path);
                                if (completion != null)
                                {
                                    completion(Result<UnityEngine.Object>.NewWithAsset(path, ResultCode.CacheError, null));
                                }
                                break;
                            }
                    }

                    return false;
                });
            }

            return;
        }

        // The entry is registered with a null bundle before loading starts, so that concurrent
        // requests wait on it.
        cache = new AssetBundleCache(cacheCategory, manifestData, null);
        s_assetCaches.Add(cacheKey, cache);

        LoadAssetBundle(handle, path, manifestData.crc, (code, bundle) =>
        {
            // Setting the bundle selects the main asset. Setting the code afterwards marks the
            // entry finished for any request polling it.
            cache.assetBundle = bundle;
            cache.resultCode = code;
            if (bundle != null)
            {
                cache.progress = 1.0f;

                Material[] materials = bundle.LoadAllAssets<Material>();
                foreach (var material in materials)
                {
                    // Every material in the bundle gets the shader that Shader.Find returns for
                    // its current shader's name.
                    material.shader = Shader.Find(material.shader.name);
                }

                completion(Result<UnityEngine.Object>.NewWithAsset(path, code, cache.asset));
            }
            else
            {
                // A failed load removes the entry, so a later request tries again and no waiter is
                // left polling it.
                s_assetCaches.Remove(cacheKey);
                completion(Result<UnityEngine.Object>.NewWithAsset(path, code, null));
            }

        }, (pv) =>
        {
            cache.progress = pv;
            if (progress != null)
            {
                progress(pv);
            }

        });
    }

    private static void LoadAssetBundle(UUIAsyncHandle handle, string path, uint crc, Action<ResultCode, UnityEngine.AssetBundle> completion, OnProgress progress, int retryCount = 0 )
    {
        if (path.IndexOf("file://") == 0)
        {
            path = path.Substring(7);

            LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadFromFile : Start \"{0}\"", path);

            AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync( path, crc );
            _Loop(() =>
            {
                if (request.isDone)
                {
                    if (request.assetBundle != null)
                    {
                        if (progress != null)
                        {
                            progress(1.0f);
                        }

                        LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadFromFile : Success \"{0}\"", path);

                        completion(ResultCode.Success, request.assetBundle);
                    }
                    else
                    {
                        LogDetailFormat(UUDebug.LogType.Error, "[UUResources] LoadFromFile : Error \"{0}\"", path);

                        completion(ResultCode.LoadAssetBundleFromFileError, null);
                    }

                    return false;
                }
                else
                {
                    if (progress != null)
                    {
                        progress(request.progress);
                    }

                    return true;
                }
            });
        }
        else
        {
            // Other paths are escaped for the WWW request, downloaded and opened from memory with
            // the same crc. The retries below pass the unescaped path, which is escaped again on
            // the next call.
            Download(handle, Uri.EscapeUriString(path), (code, request) =>
            {
                Action< string > retryAction = retryMessage =>
                {
                    InvokeOnError( code, retryMessage, () =>
                    {
                        if ( completion != null )
                        {
                            completion( code, null );
                        }

                    }, () =>
                    {
                        LoadAssetBundle( handle, path, crc, completion, progress, 0 );
                    } );
                };

                switch ( code )
                {
                    case ResultCode.Success:
                        {
                            LoadAssetBundle(handle, request.bytes, crc, (resultCode, assetBundle) =>
                                {
                                    completion( resultCode, assetBundle );
                                }, progress);
                            break;
                        }
                    case ResultCode.Cancel:
                        {
                            completion( code, null );
                            break;
                        }
                    case ResultCode.CRCMismatch:
                        {
                            if (retryCount < RetryMaxCountForCRCMismatch)
                            {
                                _DelayActionWithFrameCount( () =>
                                {
                                    LoadAssetBundle(handle, path, crc, completion, progress, retryCount+1);

                                }, 1 );
                            }
                            else
                            {
                                retryAction(string.Format("DownloadAssetBundle CRC Mismatch \"{0}\"", path));
                            }

                            break;
                        }
                    case ResultCode.TimeOut:
                        {
                            retryAction(string.Format("DownloadAssetBundle TimeOut \"{0}\"", path));
                            break;
                        }
                    case ResultCode.Error:
                        {
                            retryAction(string.Format("DownloadAssetBundle Error \"{0}\"", path));
                            break;
                        }
                }

            }, progress);
        }
    }

    private static void LoadAssetBundle(UUIAsyncHandle handle, byte[] bytes, uint crc, Action<ResultCode, AssetBundle> completion, OnProgress progress = null)
    {
        if (progress != null)
        {
            progress(0.0f);
        }

        // The bundle is built from the downloaded bytes, and Unity checks crc during the load.
        AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync( bytes, crc );
        _Loop(() =>
        {
            if (request.isDone)
            {
                if (progress != null)
                {
                    progress(1.0f);
                }
                completion(ResultCode.Success, request.assetBundle);
                return false;
            }
            else
            {
                if (progress != null)
                {
                    progress(request.progress);
                }
                return true;
            }
        });
    }

    public static GetAssetBundleInfoListDelegate getAssetBundleInfos
    {
        set
        {
            s_getAssetBundleInfoList = value;
        }
    }

    public static GetAssetBundleInfoDelegate getAssetBundleInfo
    {
        set
        {
            s_getAssetBundleInfo = value;
        }
    }

    /// <summary>
    /// Returns false when no provider is set. A true result means the provider has taken the
    /// completion and will call it.
    /// </summary>
    public static bool GetAssetBundleInfo(string path, Action<IAssetBundleInfo> completion)
    {
        if (s_getAssetBundleInfo != null)
        {
            s_getAssetBundleInfo(path, completion);
            return true;
        }

        return false;
    }

    private static void GetAssetBundleInfoList(List<string> paths, Action<AssetBundleInfos> completion)
    {
        if ( s_getAssetBundleInfoList != null )
        {
            s_getAssetBundleInfoList(paths, completion);
        }
        else
        {
            completion( null );
        }
    }

    /// <summary>
    /// Example: "root/ui/icon" gives key "icon" and groupKey "ui", the same split as
    /// SimpleAssetBundleInfo.
    /// </summary>
    public static GroupDictionary<IAssetBundleInfo>.Key GetManifestKeyFromPath(string path)
    {
        GroupDictionary<IAssetBundleInfo>.Key key;
        key.key = Path.GetFileName(path);
        key.groupKey = Path.GetDirectoryName(path);
        key.groupKey = Path.GetFileName(key.groupKey);

        return key;
    }

    private static void GetManifest( UUIAsyncHandle handle, string path, System.Action<ResultCode, IAssetBundleInfo> completion, int retryCount = 0)
    {
        // When a provider is set, its answer is final: a null info becomes Error with no retry and
        // no onError call.
        if ( GetAssetBundleInfo( path + ".uuabi", ( info ) =>
        {
            if ( info != null )
            {
                completion( ResultCode.Success, info );
            }
            else
            {
                completion( ResultCode.Error, null );
            }

        } ) )
        {
            return;
        }

        Download(handle, path + ".uuma", (code, bytes) =>
        {
            Action< string > retryAction = retryMessage =>
            {
                InvokeOnError( code, retryMessage, () =>
                {
                    completion( code, null );

                }, () =>
                {
                    GetManifest( handle, path, completion, 0 );

                } );
            };

            switch (code)
            {
                case ResultCode.Success:
                    {
                        // The manifest bytes are read from the WWW before Download disposes it,
                        // then stored as base64 because the info exposes manifest as a base64
                        // string.
                        completion(code, new SimpleAssetBundleInfo(path, System.Convert.ToBase64String(bytes.bytes)));
                        break;
                    }
                case UUResources.ResultCode.Cancel:
                    {
                        completion(code, null);
                        break;
                    }
                case UUResources.ResultCode.CRCMismatch:
                    {
                        if (retryCount < RetryMaxCountForCRCMismatch)
                        {
							_DelayActionWithFrameCount( () =>
							{
								GetManifest(handle, path, completion, retryCount + 1);
							}, 1 );

                        }
                        else
                        {
                            retryAction( string.Format("DownloadManifest CRC Mismatch \"{0}\"", path ) );
                        }

                        break;
                    }
                case UUResources.ResultCode.TimeOut:
                    {
                        retryAction( string.Format("DownloadManifest TimeOut \"{0}\"", path ) );
                        break;
                    }
                case UUResources.ResultCode.Error:
                    {
                        retryAction( string.Format("DownloadManifest Error \"{0}\"", path) );
                        break;
                    }
            }

        }, null);
    }
}
