/*
 * Gives each MonoBehaviour type T one scene-wide instance through the static main field. Statics
 * of a generic class exist once per closed type, so every T has its own main and _main. Awake
 * registers the first instance it finds, destroys any later duplicate and can keep the object
 * across scene loads. OnDestroy clears only the _main cache.
 */
using UnityEngine;

namespace UnityPurchaseLib
{
    /// <summary>
    /// staticメンバ変数 main に
    /// アクセスするだけでインスタンスへアクセスできる便利クラス
    ///
    /// ※ 継承して使います
    /// </summary>
    /// <typeparam name="T">MonoBehaviourを継承したクラスを指定</typeparam>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// 検索済みのインスタンス
        /// </summary>
        static T _main;

        /// <summary>
        /// 常に存在しているインスタンスへのアクセサ
        /// </summary>
        public static T main;

        /// <summary>
        /// DontDestroyOnLoad 属性で管理されているか
        ///
        /// ■true設定(破棄されずに常駐させることが出来ます)
        ///
        /// ※ SingletonMonoBehaviourを継承しているクラスで
        ///    IsDontDestroyOnLoad()をオーバーライドしてtrueを返してください
        /// </summary>
        protected virtual bool IsDontDestroyOnLoad()
        {
            return false;
        }

        /// <summary>
        /// インスタンスを探す
        /// </summary>
        T FindInstance()
        {
            if (_main == null)
            {
                // FindObjectOfType searches the loaded active objects. The result is cached in
                // _main, so the search runs only while the cache is null; a miss logs an error and
                // returns null.
                _main = FindObjectOfType(typeof(T)) as T;
                if (_main == null)
                {
                    Debug.LogError(typeof(T) + "is nothing.");
                }
            }
            return _main;
        }

        /// <summary>
        /// すでにインスタンスが生成されているかどうか
        /// </summary>
        bool ExistsInstance()
        {
            // True only when another object is already registered as main, so the first instance
            // gets false, and so does any instance while main is unset.
            return main != null && this != main;
        }

        /// <summary>
        /// 起動時に生成する場合は呼ばれる関数
        /// </summary>
        protected virtual void Awake()
        {
            if (ExistsInstance())
            {
                // Destroy takes effect at the end of the frame, so the rest of Awake still runs
                // for the duplicate.
                Destroy(gameObject);
            }

            if (main == null)
            {
                main = FindInstance();
                if (main == null)
                {
                    return;
                }
            }

            // 破棄しない設定チェック
            if (IsDontDestroyOnLoad())
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// インスタンスが破棄されるときは必ず呼ばれる関数
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (_main == this)
            {
                _main = null;
            }
        }
    }
}
