/*
 * Base for stage items; Hit does nothing here, and derived items override it.
 */
using UnityEngine;

public class MUACStageItem : UUMonoBehaviour {

  public virtual void Hit() { }
}
