/*
 * Dialog content type that adds nothing beyond an empty constructor.
 */
using UnityEngine;

public class MUHelpDialogContent : MUDialogContent
{
    public MUHelpDialogContent()
    {
    }
}
