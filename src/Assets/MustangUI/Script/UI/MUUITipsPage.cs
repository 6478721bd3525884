/*
 * A pager page type that changes nothing from MUUIPagerPage.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUUITipsPage : MUUIPagerPage {
}
