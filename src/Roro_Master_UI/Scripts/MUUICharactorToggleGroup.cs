/*
 * Toggle group whose tab clicks toggle the clicked button, then raise onClickTabButton.
 */
using UnityEngine;

public class MUUICharactorToggleGroup : MUUIToggleGroup {

    public override void OnClickTabButtons(MUUITabButtonBase buton)
    {
        buton.ChangeToggle();
        this.onClickTabButton.Invoke(buton);
    }
}
