/*
 * Declares the callback type that receives the MUIButton it concerns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public delegate void MUButtonAction(MUIButton button);
