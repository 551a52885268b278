/*
 * Builds and plays the keeper's Spine animation for a shot, in the same way BallAnimation handles
 * the ball. The shot constructor stores defence side, attack side, level and action; animate then
 * appends parts such as Far, Out, Left and High to one name and plays it once on track 0. Misses,
 * goals and saves each follow their own rule for the height part, and a save takes the attack side
 * as the dive direction. The one-argument constructor only starts the looping Stand clip, and
 * resetKeeper clears tracks and returns to the setup pose.
 */
using UnityEngine;

using System;

using Spine.Unity;
using AldeTra;

public class GKAnimation
{
    private const string _FAR = "Far";
    private const string _RIGHT = "Right";
    private const string _MIDDLE = "Middle";
    private const string _LEFT = "Left";
    private const string _OUT = "Out";
    private const string _HIGH = "High";
    private const string _LOW = "Low";

    public string _defense_side;
    public string _attack_side;
    public int _level;
    public string _action;

    private SkeletonGraphic _animation;
   
    /// <summary>
    /// Starts empty for each instance and animate never clears it, so each shot needs a new
    /// GKAnimation.
    /// </summary>
    private string _animation_string = string.Empty;

    public GKAnimation(SkeletonGraphic animation)
    {
        _animation = animation;
        standBy();
    }

    public GKAnimation(SkeletonGraphic animation, string defense_side, string attack_side, int level, string action)
    {
        _animation = animation;
        _defense_side = defense_side;
        _attack_side = attack_side;
        _level = level;
        _action = action;
        animate();
    }

    private void animate()
    {
        // Other actions leave the name empty before it is played.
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
        Log.doLog("GKAnimation animation_string " + _animation_string + ", level:" + _level + " , side: " + _defense_side + " action:" + _action);
        Log.doLog("==============================================================");
        _animation.AnimationState.SetAnimation(0, _animation_string, false);
    }

    /// <summary>
    /// On levels 2, 4 and 6 the keeper plays a low clip with no Out part. On other levels the name
    /// is Out, then the side, then High: level 3 on the left gives OutLeftHigh, level 4 on the left
    /// gives LeftLow, and centre on level 1 gives MiddleHigh.
    /// </summary>
    private void missedGoal()
    {
        if (_defense_side == "left")
        {
            if (_level != 2 && _level != 4 && _level != 6)
            {
                _animation_string += _OUT;
            }

            _animation_string += _LEFT;
        }
        else if (_defense_side == "right")
        {
            if (_level != 2 && _level != 4 && _level != 6)
            {
                _animation_string += _OUT;
            }

            _animation_string += _RIGHT;
        }
        else if (_defense_side == "center")
        {
            _animation_string += _MIDDLE;
        }

        // Levels 2, 4 and 6 are Low. Every other value, including unexpected ones, is High.
        switch (_level)
        {
            case 2:
            case 4:
            case 6:
                _animation_string += _LOW;
                break;

            default:
                _animation_string += _HIGH;
                break;
        }
    }

    /// <summary>
    /// Side dives add Far on levels 3 and 4, or Out on levels 5 and 6. Height is High for levels 1,
    /// 3, 5 and 6 and Low for 2 and 4, so level 5 on the right gives OutRightHigh and level 2 at
    /// centre gives MiddleLow.
    /// </summary>
    private void scoredGoal()
    {
        if (_defense_side != "center")
        {
            if (_level == 3 || _level == 4)
            {
                _animation_string += _FAR;
            }
            else if (_level == 5 || _level == 6)
            {
                _animation_string += _OUT;
            }
        }

        if (_defense_side == "right")
        {
            _animation_string += _RIGHT;
        }
        else if (_defense_side == "left")
        {
            _animation_string += _LEFT;
        }
        else if (_defense_side == "center")
        {
            _animation_string += _MIDDLE;
        }

        // Levels outside 1 to 6 add no height part.
        switch (_level)
        {
            case 1:
            case 3:
            case 5:
            case 6:
                _animation_string += _HIGH;
                break;

            case 2:
            case 4:
                _animation_string += _LOW;
                break;
        }
    }

    /// <summary>
    /// A centre shot with the keeper off centre plays LeftCenter or RightCenter as the whole name.
    /// Otherwise the keeper takes the attack side and the name is optional Far, the side, then the
    /// height, where odd levels are Low and even ones High: level 6 on the left gives FarLeftHigh.
    /// </summary>
    private void defendedGoal()
    {
        // If the defence side here is neither left nor right, the name stays empty.
        if (_attack_side == "center" && !_defense_side.Equals(_attack_side))
        {
            if (_defense_side == "left")
            {
                _animation_string = "LeftCenter";
            }
            else if (_defense_side == "right")
            {
                _animation_string = "RightCenter";
            }
        }
        else
        {
            // Overwrites the stored defence side, so later reads of _defense_side return the
            // attack side.
            _defense_side = _attack_side;

            if (_level == 5 || _level == 6)
            {
                _animation_string += _FAR;
            }

            if (_defense_side == "right")
            {
                _animation_string += _RIGHT;
            }
            else if (_defense_side == "left")
            {
                _animation_string += _LEFT;
            }
            else if (_defense_side == "center")
            {
                _animation_string += _MIDDLE;
            }

            switch (_level)
            {
                case 1:
                case 3:
                case 5:
                    _animation_string += _LOW;
                    break;

                case 2:
                case 4:
                case 6:
                    _animation_string += _HIGH;
                    break;
            }
        }
    }

    public void standBy()
    {
        // Stand loops, unlike the shot clips.
        _animation.AnimationState.SetAnimation(0, "Stand", true);
    }

    /// <summary>
    /// Clears all tracks and resets bones and slots to the setup pose, ready for a new GKAnimation.
    /// </summary>
    public void resetKeeper()
    {
        _animation.AnimationState.ClearTrack(0);
        _animation.AnimationState.ClearTracks();
        _animation.Skeleton.SetToSetupPose();
    }
}
