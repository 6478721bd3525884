using UnityEngine;

/// <summary>
/// ActorControllerクラスの基底クラスです。HUDやリヤカー等はこのクラスから派生させます。
/// </summary>
public class MUACActorControllerBase : UUIObject
{

    //制御情報です
    protected MUACActorController _actor;

    /// <summary>
    /// コンストラクタです
    /// </summary>
    protected MUACActorControllerBase(MUACActorController actor)
    {
        _actor = actor;
    }

    /// <summary>
    /// 結び付いているMUActirController取得します
    /// </summary>
    public MUACActorController actor
    {
        get {
            return _actor;
        }
    }

    /// <summary>
    /// クリーンアップを行います
    /// </summary>
    public virtual void Cleanup()
    {
        _actor = null;
    }
}
