/*
 * A tab button that carries the inventory category it stands for, material or costume.
 */
using UnityEngine;
using UU;

public class MUInventoryTabButton : MUUITabButtonBase
{
    public enum InventoryCategory
    {
        Material,
        Costume,
    }
    public InventoryCategory category;
}
