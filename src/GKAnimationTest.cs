/*
 * Drives the goalkeeper and the ball for one shot in a Unity scene, and GKAnimTest holds a
 * serializable level, side and action. GKAction keeps two keeper skeletons and shows only the one
 * chosen by type: 0 selects gkmn, any other value gkgn. It dresses the shown skeleton through
 * Keeper and builds fresh GKAnimation and BallAnimation objects for each shot. animState is 0
 * before any animation, 1 while one plays and 2 once a Complete event fires. Any nonzero state
 * makes the next shot or standBy reset the ball and keeper first.
 */
using System;

using Spine.Unity;

using AldeTra;

using UnityEngine;

[Serializable]
public class GKAnimTest
{
    public int level;
    public string side;
    public string action;

    public GKAnimTest() { }
}

public class GKAction : MonoBehaviour
{
    public SkeletonGraphic gkmn;
    public SkeletonGraphic gkgn;

    public SkeletonGraphic ball;

    private string _defense_side;
    private string _atack_side;
    private int _level;
    private string _goal;

    private int _gk_type;

    /// <summary>
    /// Keeper and equipment ids default to 1, the same fallback Keeper applies.
    /// </summary>
    private int _gk_id = 1;
    private int _eq_id = 1;

    private const int GKMN = 0;
    private const int GKGN = 1;

    private Keeper keeper;
    private GKAnimation anim;
    private BallAnimation anim_ball;

    private int animState;

    private bool _initiated;

    /// <summary>
    /// Falls back to type 1 with keeper and equipment 1 only if initGK has not already run, so a
    /// caller that sets up earlier keeps its choice.
    /// </summary>
    private void Start()
    {
        if (!_initiated) {
            initGK(1, 1, 1);
            standBy();
        }
    }

    /// <summary>
    /// Each call adds another Complete handler to both skeletons. Repeated handlers all just set
    /// animState to 2.
    /// </summary>
    public void initGK(int gk_type, int gk_id, int eq_id)
    {
        _gk_type = gk_type;
        _gk_id = gk_id;
        _eq_id = eq_id;
        gkgn.AnimationState.Complete += OnAnimCompleted;
        gkmn.AnimationState.Complete += OnAnimCompleted;

        if (_gk_type == GKMN)
        {
            gkmn.gameObject.SetActive(true);
            gkgn.gameObject.SetActive(false);
            // Passing false keeps the real keeper id; only updateGK can hide the keeper.
            keeper = new Keeper(gkmn, _gk_id, _eq_id, false);
        }
        else
        {
            gkmn.gameObject.SetActive(false);
            gkgn.gameObject.SetActive(true);
            keeper = new Keeper(gkgn, _gk_id, _eq_id, false);
        }

        _initiated = true;
    }

    private void OnAnimCompleted(Spine.TrackEntry trackEntry) {
        animState = 2;
    }

    /// <summary>
    /// Initialises with default values if needed, then shows the skeleton for the new type and
    /// dresses it again. hideKeeper makes Keeper use id 12.
    /// </summary>
    public void updateGK(int gk_type, int gk_id, int eq_id, bool hideKeeper = false)
    {
        if (!_initiated)
        {
            initGK(1, 1, 1);
        }
        _gk_type = gk_type;
        _gk_id = gk_id;
        _eq_id = eq_id;

        if (keeper == null)
            keeper = new Keeper(gkmn, _gk_id, _eq_id, hideKeeper);

        if (_gk_type == GKMN)
        {
            gkmn.gameObject.SetActive(true);
            gkgn.gameObject.SetActive(false);
            keeper.updateKeeper(gkmn, _gk_id, _eq_id, hideKeeper);
        }
        else
        {
            gkmn.gameObject.SetActive(false);
            gkgn.gameObject.SetActive(true);
            keeper.updateKeeper(gkgn, _gk_id, _eq_id, hideKeeper);
        }
    }

    /// <summary>
    /// Resets the previous shot if one has run, records the new shot, makes sure the ball handler
    /// is attached, and plays both animations.
    /// </summary>
    public void initAnimation(string defense_side, string atack_side, int level, string goal)
    {
        if (animState != 0) {
            endAnimation();
        }

        _defense_side = defense_side;
        _atack_side = atack_side;
        _level = level;
        _goal = goal;

        addEventBall();
        goAnimate(false);
    }

    /// <summary>
    /// Both anim and anim_ball are dereferenced. Callers in this class reach this only when
    /// animState is nonzero, which means goAnimate has already created both objects.
    /// </summary>
    public void endAnimation()
    {
        anim_ball.resetBall();
        anim.resetKeeper();
    }

    public void standBy()
    {
        if (animState != 0)
        {
            endAnimation();
        }

        addEventBall();
        goAnimate(true);
    }

    private void goAnimate(bool standby)
    {
        // Set before the constructors, which start playback immediately. A later Complete event
        // moves it to 2.
        animState = 1;

        if (!standby)
        {
            if (_gk_type == GKMN)
            {
                // The ball gets the same defence side, attack side, level and action as the
                // keeper.
                anim = new GKAnimation(gkmn, _defense_side, _atack_side, _level, _goal);
                anim_ball = new BallAnimation(ball, _defense_side, _atack_side, _level, _goal);
            }
            else
            {
                anim = new GKAnimation(gkgn, _defense_side, _atack_side, _level, _goal);
                anim_ball = new BallAnimation(ball, _defense_side, _atack_side, _level, _goal);
            }
        }
        else
        {
            if (_gk_type == GKMN)
            {
                anim = new GKAnimation(gkmn);
                anim_ball = new BallAnimation(ball);
            }
            else
            {
                anim = new GKAnimation(gkgn);
                anim_ball = new BallAnimation(ball);
            }
        }
    }

    private void addEventBall()
    {
        // Taken off first, so the handler is attached once however many shots start it.
        ball.AnimationState.Complete -= OnBallAnimComplete;
        ball.AnimationState.Complete += OnBallAnimComplete;
    }

    private void OnBallAnimComplete(Spine.TrackEntry entry)
    {
        animState = 2;
    }

    /// <summary>
    /// False before any animation; otherwise reports whether the latest ball miss hit the bar.
    /// </summary>
    public bool IsPole { get { return anim_ball == null ? false : anim_ball.IsPoleAnim; } }
}
