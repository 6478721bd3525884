/*
 * Tab button holding the MUChara.ID of the character it stands for.
 */
using UnityEngine;

public class MUUICharactorTabButton : MUUITabButtonBase {

    public MUChara.ID charactorID;

}
