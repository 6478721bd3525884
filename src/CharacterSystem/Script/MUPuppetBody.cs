/*
 * Base body part of a character, holding its colour handling, the ids of the left and right hands
 * it needs and the accessories it carries, each with its own required accessories. Members are
 * exposed through getters only, so their values come from serialized data. physics returns null
 * here and is overridden by MUPuppetBodyWithPhysics.
 */
using UnityEngine;
using MUPuppet;

/// <summary>キャラクターの基礎となるパーツ</summary>
[ExecuteInEditMode]
public class MUPuppetBody : MUPuppetParts
{
    [SerializeField]
    private ColorType _colorType;

    [SerializeField]
    private Hands _hands;

    [SerializeField]
    private MUPuppetAccessoryBase.InfoWithRequired[] _accessories;

    public ColorType colorType { get { return _colorType; } }

    public Hands hands { get { return _hands; } }

    public MUPuppetAccessoryBase.InfoWithRequired[] accessories { get { return _accessories; } }

    public virtual BonePhysics physics { get { return null; } }

    public enum ColorType
    {
        Specify,
        Fixed01,
    }

    [System.Serializable]
    public struct Hands
    {
        [SerializeField]
        private Required _left;

        [SerializeField]
        private Required _right;

        public Required left { get { return _left; } }
        public Required right { get { return _right; } }

        [System.Serializable]
        public struct Required
        {
            [SerializeField]
            private int _id;

            public Required(int id_)
            {
                _id = id_;
            }

            public int id { get { return _id; } }
        }
    }
}
