/*
 * Adds no members to MUBaseCanvas; it only gives the friend background its own component type.
 */
using UnityEngine;

public class MUFriendBackGround : MUBaseCanvas
{
}
