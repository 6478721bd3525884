/*
 * Three rarity levels for the magical box: bronze, silver and gold.
 */
namespace Weltavan.ActionPart.Stage
{
    // マジカルボックスのレア度
    public enum MagicalBoxRareLevel
    {
        Bronze,
        Silver,
        Gold,
    }
}
