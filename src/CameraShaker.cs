/*
 * Keeps one static DOTween camera tween at a time, either a random shake of the main camera or a
 * single punch along a direction. Done reports true once that tween has finished or none has
 * started.
 */
using UnityEngine;
using DG.Tweening;

public class CameraShaker : MonoBehaviour {

    static public bool Done { get { return mTween==null; } }
    static Tween mTween = null;
    static public void ShakeCameraFull(float duration, float strength, int vibrato)
    {
        // Kill(true) jumps the old tween to its end, which may fire its OnComplete and clear
        // mTween. The new tween is assigned only after that, so it is not cleared.
        if (mTween != null)
            mTween.Kill(true);

        mTween = Camera.main.DOShakePosition(duration, strength, vibrato, 90f).
            OnComplete( ()=> { mTween = null; });
    }

    static public void ShakeCamera(float duration, Vector2 dir, float strength)
    {
        if (mTween != null)
            mTween.Kill(true);

        mTween = Camera.main.transform.DOPunchPosition(dir*strength, duration, 1, 0f, false).
            OnComplete(() => { mTween = null; });
    }
}
