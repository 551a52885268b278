/*
 * Only AutoStart is exposed; _startPositioned stays false, so Start plays without repositioning.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitionOut :  TransitionBase{
  public bool AutoStart = true;

  public override void Awake() {
    _autoStart = AutoStart;
    base.Awake();
  }
}
