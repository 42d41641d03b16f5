/*
 * Carries _moveStone through the path from Init in a loop. The stone waits three seconds, then
 * moves at 1.5 units per second until within 0.1 of the next point, and repeats. The wait comes
 * first because _isMove starts false.
 */
using UnityEngine;

public class Obstacle_MoveStone : MonoBehaviour
{
    public Transform _moveStone;
    private Vector3[] _waypoints;
    private int _curPoint;
    float _moveSpeed = 1.5f;
    float _arriveDistance = 0.1f;
    float _waitTime = 3.0f;
    float _curTime;
    bool _isMove;

	public void Init(Vector3[] path, bool isSpeedBased)
	{
        _waypoints = path;
        _curPoint = 0;
	}

    void Update()
    {
        if (MainSystem._isPause)
        {
            return;
        }

        if (_isMove)
        {
            Move();
        }
        else
        {
            Wait();
        }
    }

    void Wait()
    {
        _curTime += Time.deltaTime;
        if (_curTime > _waitTime)
        {
            _curTime = 0;
            // Calls Move on the frame the wait ends, so the first step isn't lost.
            Move();
            _isMove = true;
        }  
    }

    void Move()
    {
        float distance = Vector3.Distance(_moveStone.position, _waypoints[_curPoint]);
        if (distance < _arriveDistance)
        {
            _isMove = false;
            _curPoint++;
            // After the last point the index wraps to 0, so the stone heads back to the first
            // point.
            if (_curPoint >= _waypoints.Length)
            {
                _curPoint = 0;
            }
        }
        else
        {
            _moveStone.Translate((_waypoints[_curPoint] - _moveStone.position).normalized * _moveSpeed * Time.deltaTime);
        }
    }
}
