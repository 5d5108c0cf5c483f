/*
 * Moves this object along x each frame at _moveSpeed, which a tween ramps from zero to _speed over
 * four seconds. SpeedUp tweens it to 1.5 times its value, over two seconds or at once, and
 * ResetSpeed restores _speed.
 */
using UnityEngine;
using DG.Tweening;

public class ParallacsSpeedController : MonoBehaviour
{
    [SerializeField]
    private float _speed;

    private float _moveSpeed;
    private Tween _speedTween;

    private void Start() 
    {
         _speedTween = DOTween.To(() => _moveSpeed, x => _moveSpeed = x, _speed, 4f);
    }

    public void SpeedUp(bool fast = false)
    {
        // The cap bounds repeated calls: with _speed 2, a second call still targets 3, not 4.5.
        if(_moveSpeed > _speed)
        {
            _moveSpeed = _speed;
        }
        if(!fast)
            _speedTween = DOTween.To(() => _moveSpeed, x => _moveSpeed = x, 1.5f * _moveSpeed, 2f);
        else
            _speedTween = DOTween.To(() => _moveSpeed, x => _moveSpeed = x, 1.5f * _moveSpeed, 0f);
    }

    public void ResetSpeed()
    {
        // A speed tween still running would overwrite the reset.
        _speedTween?.Kill();
        _moveSpeed = _speed;
    }
    private void LateUpdate()
    {
        transform.Translate(_moveSpeed * Time.deltaTime, 0, 0);
    }
}
