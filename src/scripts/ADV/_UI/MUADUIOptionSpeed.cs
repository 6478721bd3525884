/*
 * Shared static talk and fade speeds for normal and skip play, plus the auto-advance span.
 */
using UnityEngine;

public class MUADUIOptionSpeed : MonoBehaviour
{
    public static float defaultTalkSpeed;
    public static float defaultFadeSpeed;

    public static float skipTalkSpeed;
    public static float skipFadeSpeed;

    public static float autoSpan;
}
