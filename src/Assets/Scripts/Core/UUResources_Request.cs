/*
 * Request objects that wrap UUResources.LoadAsync for one path and can be nested into groups. A
 * Request<T> combines a base path with its own path, maps progress through ConvertProgress, and
 * calls both its constructor callback and the callback passed to Load. RequestGroup runs its
 * children with a cap on how many are in flight and stores each child's result at that child's
 * index. It reports one group Result whose assets are those child results. Children run through a
 * RequestMethod: Execute sends each child back to the method's ExecuteRequest or
 * ExecuteRequestGroup, so nested groups share one LoadMode and build their base paths step by
 * step.
 */
using UnityEngine;

using System;
using System.IO;
using System.Runtime.InteropServices;

using UU;

public partial class UUResources
{
    /// <summary>
    /// Both loads "http" paths over the network; any other path tries Resources first and falls
    /// back to asset bundles.
    /// </summary>
    public enum LoadMode
    {
        Resources,
        AssetBundles,
        Both,
    };

    public interface IRequest
    {
        string path { get; }

        float ConvertProgress(float pv_);
        void Load(string basePath_, LoadMode loadMode_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_);
        void Execute(RequestMethod method_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_);
        void Cancel();
    };

    public abstract class Request : IRequest
    {
        protected string _path;
        protected LoadHandle _handle;
        /// <summary>
        /// Set by Cancel. A Load that runs after the flag is set completes with Cancel and does not
        /// start loading.
        /// </summary>
        protected bool _isCancel = false;

        public abstract void Load(string basePath_ = "", LoadMode loadMode_ = LoadMode.Both, OnCompletion<UnityEngine.Object> onCompletion_ = null, OnProgress onProgress_ = null, string cacheCategory_ = null);

        public abstract void Execute(RequestMethod method_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_ = null);
        public abstract void Completion(Result<UnityEngine.Object> result, OnCompletion<UnityEngine.Object> onCompletion_ = null);
        public abstract void Cancel();

        public string path { get { return _path; } }

        public virtual float ConvertProgress(float pv_)
        {
            return pv_;
        }
    }

    public class Request<T> : Request
        where T : UnityEngine.Object
    {
		protected OnCompletion<T>  _onCompletion;
        protected OnProgress _onProgress;

        public Request(string path_, OnCompletion<T> onCompletion_ = null, OnProgress onProgress_ = null)
        {
            // Null becomes empty because Path.Combine throws on a null argument.
            _path = (path_ == null ? string.Empty : path_);
            _onCompletion = onCompletion_;
            _onProgress = onProgress_;
        }

        /// <summary>
        /// The constructor's callbacks receive the result. Load is called with null extra
        /// callbacks, so nothing else is notified.
        /// </summary>
        public static Request<T> LoadRequest(string name_, LoadMode loadMode_, OnCompletion<T> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null)
        {
            Request<T> request = new Request<T>(name_, onCompletion_, onProgress_);
            request.Load(string.Empty, loadMode_, null, null, cacheCategory_);
            return request;
        }

        public static Request<T> LoadRequest(string name_, OnCompletion<T> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null)
        {
            Request<T> request = new Request<T>(name_, onCompletion_, onProgress_);
            request.Load(string.Empty, LoadMode.Both, null, null, cacheCategory_);
            return request;
        }

        public override void Completion(Result<UnityEngine.Object> result, OnCompletion<UnityEngine.Object> onCompletion_ = null)
        {
            // Exceptions from the constructor's callback are swallowed, so onCompletion_ still
            // runs. Inside a group, that callback is how the group counts finished children.
            try
            {
                if ( _onCompletion != null )
                {
                    _onCompletion( result.ConvertType<T>() );
                }
            }
            catch
            {
            }

            if (onCompletion_ != null)
            {
                onCompletion_(result);
            }
        }

        protected virtual void Progress(float progress, OnProgress onProgress_ = null)
        {
            if (_onProgress != null)
            {
                _onProgress(progress);
            }

            if (onProgress_ != null)
            {
                onProgress_(progress);
            }
        }

        public override void Execute(RequestMethod method_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
        {
            method_.ExecuteRequest(this, basePath_, onCompletion_, onProgress_, cacheCategory_);
        }

        public void Load(LoadMode loadMode_ = LoadMode.Both, OnCompletion<UnityEngine.Object> onCompletion_ = null, OnProgress onProgress_ = null, string cacheCategory_ = null)
        {
            Load(string.Empty, loadMode_, onCompletion_, onProgress_, cacheCategory_);
        }

        /// <summary>
        /// path is basePath_ combined with this request's path. When loaded from a group, basePath_
        /// already contains the group's own base path.
        /// </summary>
        public override void Load(string basePath_, LoadMode loadMode_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
        {
            string path = Path.Combine(basePath_, _path);

            if (_isCancel)
            {
                Completion(Result<UnityEngine.Object>.NewWithAsset(path, ResultCode.Cancel, null), onCompletion_);
            }
            else
            {
                // The handle is kept so Cancel can reach a load that is already running.
                _handle = LoadAsync(path, loadMode_, delegate(Result<T> result)
                {
                    Completion(result.ConvertType<UnityEngine.Object>(), onCompletion_);

                }, (pv) =>
                {
                    // Raw progress passes through ConvertProgress, so subclasses can remap it
                    // before both listeners see it.
                    Progress(ConvertProgress(pv), onProgress_);

                }, cacheCategory_);
            }
        }

        public override void Cancel()
        {
            _isCancel = true;
            if (_handle != null)
            {
                _handle.Cancel();
            }
        }
    };

    /// <summary>
    /// Receives the result along with two actions: one to report progress and one to release the
    /// final callbacks.
    /// </summary>
    public delegate void OnCompletionControl<T>(Result<T> result, Action<float> progress, Action completion) where T : UnityEngine.Object;

    /// <summary>
    /// Request that hands its result to a control delegate before finishing. Its own callback and
    /// the caller's callback run only when the delegate invokes the completion action, so the
    /// delegate can do more work and report progress in between.
    /// </summary>
    public class RequestCompletionControl<T> : Request<T>
        where T : UnityEngine.Object
    {
        private OnCompletionControl<T> _onCompletionControl;
        private UUResources.ConvertProgress _convertProgress;
        private OnProgress _loadOnProgress = null;
        private string      _cacheCategory;

        public RequestCompletionControl(string name_, OnCompletionControl<T> onCompletionControl_, UUResources.ConvertProgress convertProgress_, OnCompletion<T> onCompletion_ = null, OnProgress onProgress_ = null, string cacheCategory_ = null)
            : base(name_, onCompletion_, onProgress_)
        {
            _onCompletionControl = onCompletionControl_;
            _convertProgress = convertProgress_;
            _cacheCategory = cacheCategory_;
        }

        public override float ConvertProgress( float pv_ )
        {
            if ( _convertProgress != null )
            {
                return _convertProgress( pv_ );
            }

            return base.ConvertProgress( pv_ );
        }

        public override void Load(string basePath_, LoadMode loadMode_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
        {
            // Stored so that progress reported through the control delegate reaches the same
            // listener as the load's progress.
            _loadOnProgress = onProgress_;

            // A category given to the constructor takes precedence over the one passed to Load.
            base.Load(basePath_, loadMode_, onCompletion_, onProgress_, _cacheCategory != null ? _cacheCategory : cacheCategory_);
        }

        public override void Completion(Result<UnityEngine.Object> result, OnCompletion<UnityEngine.Object> onCompletion_)
        {
            _onCompletionControl(result.ConvertType<T>(), (pv) =>
            {
                Progress(pv, _loadOnProgress);

            }, () =>
            {
                if (_onCompletion != null)
                {
                    // The result is rebuilt from its first asset, so a group result's per-child
                    // array and isGroup flag are not passed on to the constructor's callback. The
                    // caller's callback receives the original result.
                    _onCompletion(Result<T>.NewWithAsset(result.path, result.code, result.asset as T));
                }

                if (onCompletion_ != null)
                {
                    onCompletion_(result);
                }
            });
        }
    }

    /// <summary>
    /// Loads child requests in parallel, up to the capacity set at construction, and finishes once
    /// every child has reported.
    /// </summary>
    public class RequestGroup : Request<UnityEngine.Object>
    {
        /// <summary>
        /// Default cap on children started but not yet finished.
        /// </summary>
        private const int LOAD_CAPACITY = 16;

        private IRequest[] _children;
        private int _loadCapacity;
        private int _requestCount;
        private int _loadedCount;
        private Result<UnityEngine.Object>[] _loadedResults;
        private float _progress;
        private ResultCode _resultCode;

        public RequestGroup(IRequest[] requests_, OnCompletion<UnityEngine.Object> onCompletion_ = null, OnProgress onProgress_ = null, int capacity_ = LOAD_CAPACITY)
            : base(string.Empty, onCompletion_, onProgress_)
        {
            Init(requests_, capacity_);
        }

        /// <summary>
        /// basePath_ is stored as _path and combined with the base path given to Load, so group
        /// base paths nest: a group with "ui" inside a group with "game" loads its children under
        /// "game/ui".
        /// </summary>
        public RequestGroup(IRequest[] requests_, string basePath_ = "", OnCompletion<UnityEngine.Object> onCompletion_ = null, OnProgress onProgress_ = null, int capacity_ = LOAD_CAPACITY)
            : base(basePath_, onCompletion_, onProgress_)
        {
            Init(requests_, capacity_);
        }

        public static RequestGroup LoadGroup(IRequest[] requests_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null, int loadCapacity_ = LOAD_CAPACITY)
        {
            RequestGroup requestGroup = new RequestGroup(requests_, string.Empty, onCompletion_, onProgress_, loadCapacity_);
            requestGroup.Load(string.Empty, LoadMode.Both, null, null, cacheCategory_);
            return requestGroup;
        }

        public static RequestGroup LoadGroup(IRequest[] requests_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null, int loadCapacity_ = LOAD_CAPACITY)
        {
            RequestGroup requestGroup = new RequestGroup(requests_, basePath_, onCompletion_, onProgress_, loadCapacity_);
            requestGroup.Load(string.Empty, LoadMode.Both, null, null, cacheCategory_);
            return requestGroup;
        }

        public static RequestGroup LoadGroup(IRequest[] requests_, [Optional, DefaultParameterValue("")] string basePath_, [Optional, DefaultParameterValue(LoadMode.Both)] LoadMode loadMode_, OnCompletion<UnityEngine.Object> onCompletion_ = null, OnProgress onProgress_ = null, string cacheCategory_ = null, int loadCapacity_ = LOAD_CAPACITY)
        {
            RequestGroup requestGroup = new RequestGroup(requests_, basePath_, onCompletion_, onProgress_, loadCapacity_);
            requestGroup.Load(string.Empty, loadMode_, null, null, cacheCategory_);
            return requestGroup;
        }

        /// <summary>
        /// The array is used as given, not copied, and Cancel and GetRequestsStatus index it
        /// alongside _loadedResults.
        /// </summary>
        private void Init(IRequest[] requests_, int capacity_ = LOAD_CAPACITY)
        {
            _children = requests_;
            _loadCapacity = capacity_;
        }

        public override void Execute(RequestMethod method_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
        {
            method_.ExecuteRequestGroup(this, basePath_, (result) =>
            {
                Completion(result, onCompletion_);

            }, onProgress_, cacheCategory_);
        }

        /// <summary>
        /// Keeps starting children until TryLoad returns false, because the group is full, every
        /// child has started, or the group has finished.
        /// </summary>
        private void WhileTryLoad(RequestMethod method, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
        {
            while (TryLoad(method, basePath_, onCompletion_, onProgress_, cacheCategory_))
            {
            }
        }

        private bool TryLoad(RequestMethod method, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
        {
            // _requestCount - _loadedCount is the number of children in flight. With the capacity
            // at 16, a seventeenth child waits until a completion schedules WhileTryLoad again.
            if (_children.Length <= _requestCount || _loadCapacity <= (_requestCount - _loadedCount))
            {
                return false;
            }

            // Slots that already hold a result are skipped. If the skipping runs past the end, the
            // group completes here with the collected results.
            while (!ReferenceEquals(_loadedResults[_requestCount], null))
            {
                ++_requestCount;
                if (_requestCount == _loadedResults.Length)
                {
                    if (onCompletion_ != null)
                    {
                        onCompletion_(Result<UnityEngine.Object>.NewWithAssets(basePath_, _resultCode, _loadedResults, true));
                    }
                    return false;
                }
            }

            int index = _requestCount;
            int count = _children.Length;
            // index records this child's slot before the post-increment, so the callback writes to
            // the right place even though _requestCount moves on.
            IRequest request = _children[_requestCount++];
            if (request == null)
            {
                // A null child counts as an immediate Error in its slot and sets the group code to
                // Error. Returning true lets the loop go on to the next child.
                _loadedResults[index] = Result<UnityEngine.Object>.NewWithAsset(basePath_, ResultCode.Error, null);
                ++_loadedCount;
                _resultCode = ResultCode.Error;
                if (_loadedCount == count)
                {
                    if (onCompletion_ != null)
                    {
                        onCompletion_(Result<UnityEngine.Object>.NewWithAssets(basePath_, _resultCode, _loadedResults, true));
                    }
                    return false;
                }
                return true;
            }

            // Last progress reported by this child, so that only the increase is added to the
            // group total.
            float ppv = 0;

            request.Execute(method, basePath_, (result) =>
            {
                // Results are stored by index, so the assets array keeps the order of the
                // children, not the order in which they finished.
                _loadedResults[index] = result;
                ++_loadedCount;
                // Any non-success overwrites the group code, so the last failure wins: an Error
                // followed by a Cancel leaves the group with Cancel.
                switch (result.code)
                {
                    case ResultCode.Success:
                        {
                            break;
                        }
                    case ResultCode.Cancel:
                        {
                            _resultCode = ResultCode.Cancel;
                            break;
                        }
                    default:
                        {
                            _resultCode = ResultCode.Error;
                            break;
                        }
                }

                if (_loadedCount == count)
                {
                    if (onCompletion_ != null)
                    {
                        onCompletion_(Result<UnityEngine.Object>.NewWithAssets(basePath_, _resultCode, _loadedResults, true));
                    }
                }
                else
                {
                    // Starting more children is deferred by one frame through UUExtEventDelegator,
                    // including when the child completed synchronously from a cache hit.
                    UUExtEventDelegator.DelayActionWithFrameCount(instance, () =>
                    {
                        WhileTryLoad(method, basePath_, onCompletion_, onProgress_, cacheCategory_);
                    }, 1);
                }
            }, (pv) =>
            {
                // Each child contributes its increase divided by the number of children. With four
                // children, a child going from 0.5 to 1.0 adds 0.125, and the group total reaches
                // 1 once every child reports 1.
                float orgpv = (pv - ppv) / count;
                ppv = pv;
                _progress += orgpv;
                if (onProgress_ != null)
                {
                    onProgress_(ConvertProgress(_progress));
                }
            }, cacheCategory_);

            return true;
        }

        private void Load(RequestMethod method_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
        {
            // An empty or null child list completes synchronously with Success, a null assets
            // array and progress 1.
            if (_children == null || _children.Length == 0)
            {
                if (onProgress_ != null)
                {
                    onProgress_(1.0f);
                }
                if (onCompletion_ != null)
                {
                    onCompletion_(Result<UnityEngine.Object>.NewWithAssets(basePath_, ResultCode.Success, null, true));
                }
                return;
            }

            basePath_ = Path.Combine(basePath_, _path);
            // Per-run state is rebuilt here, because TryLoad and Cancel read these fields.
            _loadedResults = new Result<UnityEngine.Object>[_children.Length];
            _requestCount = 0;
            _loadedCount = 0;
            _progress = 0;
            _resultCode = ResultCode.Success;
            WhileTryLoad(method_, basePath_, (result) =>
            {
                if (onCompletion_ != null)
                {
                    onCompletion_(result);
                }

            }, (progress) =>
            {
                if (onProgress_ != null)
                {
                    onProgress_(progress);
                }

            }, cacheCategory_);
        }

        /// <summary>
        /// Only children that have not yet reported are cancelled. Before Load has run,
        /// _loadedResults is null, so every non-null child is cancelled.
        /// </summary>
        public override void Cancel()
        {
            for (int i = 0; i < _children.Length; ++i)
            {
                if (_children[i] != null && (_loadedResults == null || _loadedResults[i] == null))
                {
                    _children[i].Cancel();
                }
            }
        }

        /// <summary>
        /// Lists each child's path with the type name of its stored result, or &lt;null&gt; while
        /// it is pending. Nested groups list their own children instead.
        /// </summary>
        public string GetRequestsStatus()
        {
            int count = 0;
            string line = string.Empty;

            foreach( var child in _children )
            {
                RequestGroup requestGroup = child as RequestGroup;
                if (requestGroup != null)
                {
                    line += requestGroup.GetRequestsStatus();
                }
                else if (_loadedResults != null && _loadedResults[count] != null)
                {
                    line += string.Format("\"{0}\" = <{1}>\n", child.path, _loadedResults[count].GetType().Name);
                }
                else
                {
                    line += string.Format("\"{0}\" = <null>\n", child.path);
                }

                ++count;
            }

            return line;
        }

        public override void Load([Optional, DefaultParameterValue("")] string basePath_, [Optional, DefaultParameterValue(LoadMode.Both)] LoadMode loadMode_, OnCompletion<UnityEngine.Object> onCompletion_ = null, OnProgress onProgress_ = null, string cacheCategory_ = null)
        {
            LoadMode loadMode = loadMode_;

            LoadDefault(basePath_, loadMode, onCompletion_, onProgress_, cacheCategory_);
        }

        /// <summary>
        /// A LoadMethod carries the load mode to every descendant. Group completion and progress go
        /// through Completion and Progress, so the constructor's callbacks fire as well as the
        /// caller's.
        /// </summary>
        private void LoadDefault(string basePath_, LoadMode loadMode_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
        {
            LoadMethod method = new LoadMethod(loadMode_);
            method.ExecuteRequestGroup(this, basePath_, (result) =>
            {
                Completion(result, onCompletion_);

            }, (pv) =>
            {
                Progress(pv, onProgress_);
            }, cacheCategory_);
        }

        /// <summary>
        /// Method that loads children: single requests call Load with the stored mode, and nested
        /// groups run the group's private Load.
        /// </summary>
        protected class LoadMethod : RequestMethod
        {
            protected LoadMode _loadMode;

            public LoadMethod(LoadMode loadMode_)
            {
                _loadMode = loadMode_;
            }

            public override void ExecuteRequestGroup(RequestGroup requestGroup_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
            {
                requestGroup_.Load( this, basePath_, onCompletion_, onProgress_, cacheCategory_ );
            }

            public override void ExecuteRequest(Request request_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
            {
                // The caller's completion is wrapped so that a null callback is tolerated.
                // Progress is passed through as given.
                request_.Load(basePath_, _loadMode,
                        result =>
                        {
                            if ( onCompletion_ != null )
                            {
                                onCompletion_( result );
                            }
                        },
                        onProgress_, cacheCategory_);
            }
        }
    };

    /// <summary>
    /// Lets a group decide how each child runs. Request.Execute and RequestGroup.Execute dispatch
    /// to the matching method.
    /// </summary>
    public abstract class RequestMethod
    {
        public abstract void ExecuteRequestGroup(RequestGroup requestGroup_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null);
        public abstract void ExecuteRequest(Request request_, string basePath_, OnCompletion<UnityEngine.Object> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null);

        public virtual LoadMode loadMode { get { return LoadMode.Both; } }
    };
}
