/*
 * Drives a patrolling enemy through a CorgiController by setting a horizontal force each frame
 * along its current direction. It turns around at walls and, when AvoidFalling is set, at ledges.
 * Until the player is detected, CheckForPlayer casts rays ahead of and behind the soldier, and a
 * player hit with no nearer platform sets isDetected, raises Speed to 6 and starts the Running
 * animation. The isWall flag is set when a detected soldier turns at a wall; it limits detection
 * to one backward ray and is cleared by touching the player. A checkpoint respawn restores the
 * position, direction and scale captured in Awake.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class SoldierAI : MonoBehaviour, IPlayerRespawnListener
    {
        public float Speed;
        public bool AvoidFalling;

        public float playerDetection;
        public bool isDetected;
        public bool isFiring;
        public bool isHide;
        public bool isWall;
        public bool isPassive;

        public bool GoesRightInitially = true;

        public Vector3 HoleDetectionOffset = new Vector3(0f, 0f, 0f);
        public float HoleDetectionRaycastLength = 1f;


        protected CorgiController _controller;
        protected Vector2 _direction;
        protected Vector2 _startPosition;
        protected Vector2 _initialDirection;
        protected Vector3 _initialScale;
        protected Animator _animator;


        protected virtual void Awake()
        {
            _controller = GetComponent<CorgiController>();
            _startPosition = transform.position;
            _direction = GoesRightInitially ? Vector2.right : -Vector2.right;
            _initialDirection = _direction;
            _initialScale = transform.localScale;

            if(GetComponent<Animator>() != null) 
            {
                _animator = GetComponent<Animator>();
            }
        }


        protected virtual void Update()
        {

            // Movement and detection are skipped only when isFiring and isHide are both true.
            if (!isFiring || !isHide)
            {
                CheckForWalls();
                if (!isDetected)
                {
                    CheckForPlayer();
                }

                if (!isPassive)
                {
                    // A passive soldier gets zero force, so it stands still but still checks walls
                    // and looks for the player.
                    _controller.SetHorizontalForce(_direction.x * Speed);
                }
                else
                    _controller.SetHorizontalForce(_direction.x * 0);
            }   

            // The ledge check runs even when the movement block above was skipped.
            if (AvoidFalling)
            {
                CheckForHoles();
            }

            if (_animator != null)
            {
                UpdateAnimator();
            }
        }

        protected virtual void UpdateAnimator()
        {
            if (_animator != null)
            {
                MMAnimator.UpdateAnimatorFloat(_animator, "Speed", Mathf.Abs(_controller.Speed.x));
            }
        }

        protected virtual void CheckForWalls()
        {
            // The soldier turns only when it collides on the side it is moving toward.
            if ( (_direction.x < 0f && _controller.State.IsCollidingLeft) || (_direction.x > 0f && _controller.State.IsCollidingRight) )
            {
                ChangeDirection();
                if(isDetected)
                {
                    isWall = true;
                }
                

            }
        }

        protected virtual void CheckForPlayer()
        {
            // The 0.25 offset is along world x, whichever way the soldier faces.
            Vector2 origin = new Vector2(transform.position.x + 0.25f, transform.position.y);
            // The player is looked for only when no platform lies nearer than the player in that
            // direction.
            RaycastHit2D raycast = MMDebug.RayCast(origin, _direction, playerDetection, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);
            // The platform ray is cut to the player's distance. With playerDetection 10 and the
            // player 4 units away, the ray is 4 long, so a platform 2 units away blocks detection.
            // With no player hit, any platform within the full range blocks it.
            raycast = MMDebug.RayCast(origin, _direction, raycast ? raycast.distance : playerDetection, 1 << LayerMask.NameToLayer("Platforms"), Color.yellow, true);
            if (!isWall)
            {
                if (!raycast)
                {
                    raycast = MMDebug.RayCast(origin, _direction, playerDetection, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);
                    if (raycast)
                    {
                        isDetected = true;
                        Speed = 6;
                        _animator.SetBool("Running", true);
                        isPassive = false;
                        // A detection ahead flips the soldier's direction unless isHide is set.
                        if(!isHide)
                        {
                            ChangeDirection();
                        }
                    }
                }

                // The backward search runs only if the forward one found nothing. It sets the same
                // flags but does not turn the soldier.
                if (!isDetected)
                {
                    raycast = MMDebug.RayCast(origin, -_direction, playerDetection, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);
                    raycast = MMDebug.RayCast(origin, -_direction, raycast ? raycast.distance : playerDetection, 1 << LayerMask.NameToLayer("Platforms"), Color.yellow, true);

                    if (!raycast)
                    {
                        raycast = MMDebug.RayCast(origin, -_direction, playerDetection, 1 << LayerMask.NameToLayer("Player"), Color.yellow, true);
                        
                        if (raycast)
                        {
                            isDetected = true;
                            Speed = 6;
                            _animator.SetBool("Running", true);
                            isPassive = false;
                        }
                    }

                    
                }

            }
            else
            {
                // In the wall state only the backward ray is cast, with no platform check. A hit
                // counts only beyond 0.15 units, and it also clears isHide.
                raycast = MMDebug.RayCast(origin, -_direction, playerDetection, 1 << LayerMask.NameToLayer("Player"), Color.green, true);
                if (raycast && raycast.distance > 0.15f)
                {
                    isWall = false;
                    isDetected = true;
                    isPassive = false;
                    isHide = false;

                }
            }

        }

        protected virtual void CheckForHoles()
        {
            // The origin sits past the collider's leading edge by HoleDetectionOffset.x and half a
            // scale unit below the centre. With a collider 1 wide, a zero offset and a rightward
            // direction, x is position.x + 0.5.
            Vector2 origin = new Vector2(transform.position.x + _direction.x * (HoleDetectionOffset.x + Mathf.Abs(GetComponent<BoxCollider2D>().bounds.size.x) / 2), transform.position.y + HoleDetectionOffset.y - transform.localScale.y / 2);
            RaycastHit2D raycast = MMDebug.RayCast(origin, Vector2.down, HoleDetectionRaycastLength, 1 << LayerMask.NameToLayer("Platforms"), Color.yellow, true);
            // If no platform lies below within HoleDetectionRaycastLength, it counts as a ledge
            // and the soldier turns.
            if (!raycast)
            {
                ChangeDirection();
            }
        }

        public virtual void ChangeDirection()
        {
            _direction = -_direction;
            // Negating scale x mirrors the sprite so it faces the same way as _direction. The two
            // must be changed together.
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        /// <summary>
        /// The object is reactivated after its start state is restored, so a disabled soldier
        /// reappears at its spawn point.
        /// </summary>
        public virtual void onPlayerRespawnInThisCheckpoint(CheckPoint checkpoint, CharacterBehavior player)
        {
            _direction = _initialDirection;
            transform.localScale = _initialScale;
            transform.position = _startPosition;
            gameObject.SetActive(true);
        }

        public virtual void ResetDirection()
        {
            //Choose between left and right randomly.
            if (Random.Range(0, 2) == 0)
            {
                // The integer Random.Range excludes its upper bound, so it returns 0 or 1 and each
                // side is equally likely.
                _direction = _initialDirection;
                transform.localScale = _initialScale;
            }
            else
            {
                _direction = -_initialDirection;
                // The flip mirrors the initial scale rather than the current one, so the facing
                // matches the direction whatever the earlier flips.
                transform.localScale = new Vector3(-_initialScale.x, _initialScale.y, _initialScale.z);
            }
        }

        private void OnCollisionEnter2D(Collision2D col)
        {
            if (col.transform.tag == "Player")
            {
                // Touching the player clears isWall, which returns CheckForPlayer to its two-way
                // search.
                isWall = false;
            }

        }

    }
}
