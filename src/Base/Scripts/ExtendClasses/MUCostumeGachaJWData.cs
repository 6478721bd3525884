/*
 * Declares the three gacha kinds: costume, material and accessory.
 */
namespace MUCostumeGachaJWData

{
    public enum GachaType
    {
        Costume,
        Material,
        Accessory,
    }
}
