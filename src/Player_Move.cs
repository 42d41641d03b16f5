/*
 * Drives horizontal movement. The length of moveDir sets a signed target speed, and _curSpeed
 * ramps toward it with an acceleration that grows by 8 per second up to 5. The player is moved
 * only when no cached obstacle, climb or wall blocks the way. The method then turns the player
 * toward the last non-zero direction and refreshes Player_CheckCol's obstacle cache, so
 * closeObstacle reflects the previous call. ResetMove zeroes the ramp.
 */
using UnityEngine;

public class Player_Move : MonoBehaviour {

    private static Player_Move instance = null;

    public static Player_Move getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = Player_Anim.getIns.gameObject.AddComponent<Player_Move>();
            }
            return instance;
        }
    }
    private float _curSpeed = 0;
    private float _targetSpeed = 0;
    private float _accel = 0;

    private float plusAccel = 8f;
    private float maxAccel = 5;

    private Vector3 _targetRot = Vector3.right;
    
    private float _rotSpeed =35f;

    public void StateUpdate(Vector3 moveDir, Transform player)
    {
        float moveSpeed = Vector3.Distance(Vector3.zero, moveDir);

        moveDir.Normalize();

        // The sign comes from x alone: a direction (3,4) has length 5 and normalizes to (0.6,0.8),
        // giving a target of 3.
        moveSpeed *= moveDir.x;

        if (_targetSpeed != moveSpeed)
            _targetSpeed = moveSpeed;

        if (Player_Jump.getInstance.isJump())
        {
            float absSpeed = Mathf.Abs(moveSpeed);
            // While jumping, the target loses a tenth of its square: a speed of 4 becomes 4 - 1.6
            // = 2.4, and the sign is restored below.
            _targetSpeed = absSpeed - absSpeed * absSpeed * 0.1f;

            if (moveSpeed < 0)
                _targetSpeed *= -1;
        }

        _accel += plusAccel * Time.deltaTime;

        if (_accel > maxAccel)
            _accel = maxAccel;

        _curSpeed += moveDir.x * _accel * Time.deltaTime;

        // Clamped by magnitude: once |_curSpeed| passes |_targetSpeed| it snaps to the target,
        // including the target's sign.
        if (Mathf.Abs(_curSpeed) > Mathf.Abs(_targetSpeed))
            _curSpeed = _targetSpeed;


        if (!Player_CheckCol.getInstance.closeObstacle() && !Player_Climb.getInstance.isClimb() && !Player_CheckCol.getInstance.isWall(player, Vector3.right * _curSpeed, 0.4f))
        {
            Vector3 newPos;
            newPos = moveDir;
            // x is made positive because _curSpeed already carries the sign, and z is pinned to 1
            // to keep the player on one plane.
            newPos.x = Mathf.Abs(newPos.x);
            newPos = player.position + newPos * _curSpeed * Time.deltaTime;
            newPos.z = 1f;
            player.position = newPos;
        }

        if (moveSpeed != 0)
            _targetRot = moveDir;

        Vector3 targetRot = Vector3.Slerp(player.forward, _targetRot, _rotSpeed * Time.deltaTime);

        // During a climb the facing snaps at once instead of turning gradually.
        if (Player_Climb.getInstance.isClimb())
            targetRot = _targetRot;

        Quaternion targetQuart = Quaternion.LookRotation(targetRot, Vector3.up);

        // Zeroing x and z keeps only the turn about the up axis.
        targetQuart.x = 0;
        targetQuart.z = 0;

        player.rotation = targetQuart;

        Player_CheckCol.getInstance.checkObstacle(player, moveDir, 0.5f);
    }

    public void ResetMove()
    {
        _accel = 0;
        _curSpeed = 0;
    }
    public float getCurSpeed()
    {
        return _curSpeed;
    }
}
