/*
 * Adds inspector switches for auto-play and off-screen start, copying them into the base fields
 * before base Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitionIn : TransitionBase{
  public bool AutoStart = true;
  public bool StartPositioned = true;

  public override void Awake() {
    _autoStart = AutoStart;
    _startPositioned = StartPositioned;
    base.Awake();
  }
}
