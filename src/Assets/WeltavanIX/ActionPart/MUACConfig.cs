/*
 * Holds four static named settings, three integer controller options and one float rhythm offset,
 * each created with its name and the value 0.
 */
using UnityEngine;

public class MUACConfig :MUConfigParam
{
    public static IntValue ControllerButtonType = new IntValue("ControllerButtonType", 0);
    public static IntValue ControllerPositionLayout = new IntValue("ControllerPositionLayout", 0);
    public static IntValue ControllerColorLayout = new IntValue("ControllerColorLayout", 0);
    public static FloatValue RhythmOffset = new FloatValue("RhythmOffset", 0);
}
