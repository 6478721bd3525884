/*
 * Adds no members to MUBaseCanvas; it gives the costume top menu its own component type.
 */
using UnityEngine;


public class MUMakeCostumeTopMenu : MUBaseCanvas
{
}
