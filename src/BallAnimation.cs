/*
 * Builds the name of a Spine ball animation from a shot's level, side and outcome, then plays it
 * once on track 0. The constructor that takes shot data calls animate at once. animate forces
 * levels 1 and 2 to the centre, then dispatches on "miss", "goal" or "defense"; each branch
 * appends parts such as Goal, Top, Far and Left in a fixed order. A miss can be marked as a bar
 * hit, which plays a sound and is exposed through IsPoleAnim. resetBall clears tracks, alpha and
 * sibling order so the next shot starts from the setup pose.
 */
using UnityEngine;

using System;
using System.Collections;

using Spine.Unity;

using AldeTra;

public class BallAnimation
{
    private SkeletonGraphic _animation;

    private const string _GK = "GK";
    private const string _GOAL = "Goal";
    private const string _OUT = "Out";
    private const string _BAR = "Bar";
    private const string _FAR = "Far";
    private const string _RIGHT = "Right";
    private const string _MIDDLE = "Middle";
    private const string _LEFT = "Left";
    private const string _TOP = "Top";
    private const string _BOTTOM = "Bottom";
    private const string _STAND = "StandBy";

    public string _attack_side;
    public string _defend_side;
    public int _level;
    public string _action;

    /// <summary>
    /// Rebuilt from empty on each animate call; the part methods only append to it.
    /// </summary>
    private string _animation_string = string.Empty;

    /// <summary>
    /// Idle constructor: plays the StandBy clip without setting any shot fields.
    /// </summary>
    public BallAnimation(SkeletonGraphic animation)
    {
        _animation = animation;
        standBy();
    }

    /// <summary>
    /// Takes the defend side before the attack side, stores the shot and plays it immediately.
    /// </summary>
    public BallAnimation(SkeletonGraphic animation, string defendSide, string attackSide, int level, string action)
    {
        _animation = animation;
        _attack_side = attackSide;
        _defend_side = defendSide;
        _level = level;
        _action = action;
        animate();
    }

    /// <summary>
    /// Only missedGoal sets this to true. animate clears it first, so it always reflects the latest
    /// shot.
    /// </summary>
    public bool IsPoleAnim { set; get; }

    public void animate()
    {
        IsPoleAnim = false;
        _animation_string = string.Empty;
        // Levels 1 and 2 always animate as centre shots, whatever side was passed in.
        if (_level == 1 || _level == 2)
        {
            _attack_side = "center";
        }

        // Any other action appends nothing, so SetAnimation receives an empty name.
        if (_action == "miss")
        {
            missedGoal();
        }
        else if (_action == "goal")
        {
            scoredGoal();
        }
        else if (_action == "defense")
        {
            defendedGoal();
        }

        Log.doLog("==============================================================");
        Log.doLog("BallAnimation animation_string " + _animation_string + ", level:" + _level + " , side: " + _attack_side + " action:" + _action);
        Log.doLog("==============================================================");
        // Plays on track 0 without looping, so the clip runs once.
        _animation.AnimationState.SetAnimation(0, _animation_string, false);
    }

    /// <summary>
    /// Centre misses always hit the bar and give BarTopMiddle. Side misses pick a clip by level and
    /// then append the side.
    /// </summary>
    private void missedGoal()
    {
        if (_attack_side == "center")
        {
            _animation_string += _BAR;
            _animation_string += _TOP;
            _animation_string += _MIDDLE;
            IsPoleAnim = true;
        }
        else
        {
            float rand;
            // Levels 3 and 5 always give OutBottom plus the side, for example OutBottomLeft.
            if (_level == 3 || _level == 5)
            {
                rand = UnityEngine.Random.value;
                IsPoleAnim = false;
                _animation_string += IsPoleAnim ? "BarTop" : "OutBottom";
            }
            else if (_level == 4 || _level == 6)
            {
                rand = UnityEngine.Random.value;
                // On levels 4 and 6 the ball hits the bar about one time in four (value >= 0.75).
                // Otherwise it goes OutTop and fades out.
                IsPoleAnim = rand >= 0.75f;
                _animation_string += IsPoleAnim ? "BarTop" : "OutTop";

                if (!IsPoleAnim)
                {
                    _animation.FadeOut(0.3f, 0.7f, 1f);
                }
            }
            else if (_level == 1 || _level == 2)
            {
                Log.doLog("BallAnimation Error: Attack_side " + _attack_side + " and level " + _level);
            }

            // A side other than "left" or "right" adds no suffix. Level 4 on the left without a
            // bar hit gives OutTopLeft.
            if (_attack_side == "left")
            {
                _animation_string += _LEFT;
            }
            else if (_attack_side == "right")
            {
                _animation_string += _RIGHT;
            }
        }

        // The bar sound plays for centre misses and for the random bar hits.
        if (IsPoleAnim)
        {
            AudioManager.PlaySound("bar", false, 0.45f);
        }
    }

    /// <summary>
    /// The name order is Goal, height, optional Far, then side. Level 5 on the right gives
    /// GoalBottomFarRight, and level 2 (forced to centre) gives GoalTopMiddle.
    /// </summary>
    private void scoredGoal()
    {
        _animation_string += _GOAL;

        if (_level == 1 || _level == 3 || _level == 5)
        {
            _animation_string += _BOTTOM;
        }
        else
        {
            _animation_string += _TOP;
        }

        if (_level == 5 || _level == 6)
        {
            _animation_string += _FAR;
        }

        if (_attack_side == "center")
        {
            _animation_string += _MIDDLE;
        }
        else if (_attack_side == "left")
        {
            _animation_string += _LEFT;
        }
        else if (_attack_side == "right")
        {
            _animation_string += _RIGHT;
        }

        _animation.StopCoroutine(SwapToGKBack());
        // After 0.7 real seconds the ball becomes the first sibling, so later siblings such as the
        // keeper draw over it once the goal is scored.
        _animation.StartCoroutine(SwapToGKBack());
    }

    private IEnumerator SwapToGKBack()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the swap still happens while time is
        // scaled or paused.
        yield return new WaitForSecondsRealtime(0.7f);
        _animation.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// A centre shot against a keeper on another side gives GKMiddle and stops. Otherwise the name
    /// follows the scoredGoal pattern with a GK prefix, so level 6 on the left gives GKTopFarLeft.
    /// </summary>
    private void defendedGoal()
    {
        _animation_string += _GK;

        // Levels 1 and 2 are forced to centre, so a save on those levels with a non-centre defend
        // side always ends here.
        if (_attack_side == "center" && !_attack_side.Equals(_defend_side))
        {
            _animation_string += _MIDDLE;
            return;
        }

        if (_level == 1 || _level == 3 || _level == 5)
        {
            _animation_string += _BOTTOM;
        }
        else
        {
            _animation_string += _TOP;
        }

        if (_level == 5 || _level == 6)
        {
            _animation_string += _FAR;
        }

        if (_attack_side == "center")
        {
            _animation_string += _MIDDLE;
        }
        else if (_attack_side == "left")
        {
            _animation_string += _LEFT;
        }
        else if (_attack_side == "right")
        {
            _animation_string += _RIGHT;
        }
    }

    /// <summary>
    /// Plays StandBy once on track 0, without looping.
    /// </summary>
    public void standBy()
    {
        _animation.AnimationState.SetAnimation(0, _STAND, false);
    }

    /// <summary>
    /// Restores alpha to 1 after a fade and moves the ball back in front, undoing SwapToGKBack. It
    /// then clears the tracks and resets the skeleton pose.
    /// </summary>
    public void resetBall()
    {
        _animation.ClearAnims();
        _animation.SetAlpha(1f);
        _animation.transform.SetAsLastSibling();
        _animation.AnimationState.ClearTrack(0);
        _animation.AnimationState.ClearTracks();
        _animation.Skeleton.SetToSetupPose();
    }
}
