/*
 * Drives an enemy character in Unity. Each frame Update zeroes horizontal force when the
 * GameManager forbids movement or isStop or isHide is set, and otherwise runs CheckStates,
 * CheckForWalls and MonsterTree in that order. For monsters, SearchPlayer raycasts left, then
 * right, for the target layer and sets seePlayer, followPlayer, _direction and _distance.
 * WalkAIRay and AttackPlayer then act on those values in the same frame. Without sight the
 * character stalks along its last direction until a four-second Invoke clears followPlayer, or it
 * patrols between pointA and pointB. Timed behaviour runs through Invoke callbacks and the
 * RoutineAttack coroutine, and ghosts react to trigger zones found by object name.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;


namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A basic AI that will analyze its surroundings and move around based on the decisions you made for it
    /// </summary>
    public class SupremeAI : MonoBehaviour
    {
        /// the speed at which the character moves
        public float Speed ;
        /// set when the character has run into a wall
        [HideInInspector]
        public bool isWall;
        /// the distance at which the character can see the player
        public float ViewDistance  = 10f;
        /// if this is false, the character will consider itself facing left initially, meaning it'll walk in that direction
        public bool CharacterFacingRight  = true;
        /// If the character is closer than this from its target position, it'll stop
        public float StopDistance  = 1f;
        /// the offset to apply to the raycast origin 
        public Vector2 ShootOriginOffset  = new Vector2(0f, 0f);

        protected float _canFireIn;

        protected Vector2 _direction;
        /// <summary>
        /// Either the ray distance to the last seen target or the distance to the patrol point;
        /// WalkAIRay compares it with StopDistance.
        /// </summary>
        protected float _distance;

        protected CorgiController _controller;
        protected Animator _animator;
        /// <summary>
        /// Set to -1 when CharacterFacingRight, else 1, and multiplied into the sign of
        /// localScale.x so the sprite faces its movement whatever way it was drawn.
        /// </summary>
        protected int _facingModifier;
        /// <summary>
        /// Captured in Start so ResetDirection can restore the starting direction and scale.
        /// </summary>
        protected Vector2 _initialDirection;
        protected Vector3 _initialScale;

        [Header("Set the Monster Type")]
        //Monster Type
        public bool monster;
        public bool ghost;
        public bool seePlayer;
        public bool followPlayer;
        public float MeleeAttackDuration;
        public AudioClip[] seeClip;

        //Behaviours
        [Header("AI Behaviours")]
        public LayerMask characterToFind;
        public bool blockView;
        public LayerMask CollisionViewPlataforms;
        //Patrol
        public bool patrolFixedDirection;
        public bool patrolRandomDirection;
        public bool stopsWhilePatrol;
        /// <summary>
        /// Toggled at random by InvokeStopPatrol; while true, Patrol returns before applying any
        /// force.
        /// </summary>
        private bool stopPatrol;
        /// <summary>
        /// Ensures only one InvokeStopStalk is pending at a time.
        /// </summary>
        private bool callStopStalk;
        public Transform pointA;
        public Transform pointB;
        /// <summary>
        /// Refers to the pointA or pointB Transform itself, so writing its position in Patrol moves
        /// that point object.
        /// </summary>
        private Transform choosedpoint;
        //Attack
        public Collider2D meleeCollider;
        //Flee
        public bool fleeLowHealth;
        public bool isCancelFlee;
        public int lowHealthAmount;
        //Running
        public bool canRun;
        public float runSpeed;
        //HideSpot
        public bool canHide;
        public bool goHide;
        public bool isHide;
        public HideSpot hideSpot;
        public bool runFromGuns;
        public bool isCancelRunFromGuns;
        //Extra
        private GameObject gameManager;
        [HideInInspector]
        public bool isStop;
        /// <summary>
        /// isAttacked covers the wind-up and strike of RoutineAttack. isAttacking is armed by
        /// WalkAIRay and cleared by each SearchPlayer. isSaw stops the sighting sound from
        /// repeating. walkSpeed is the base Speed saved in Start.
        /// </summary>
        private bool isAttacked;
        private bool isAttacking;
        private bool isSaw;
        private float walkSpeed;
        private Vector2 vectorPositionCheck;
        private WeaponController tempPlayerWeapon;



        /// <summary>
        /// On Start, we grab our controller and set our direction
        /// </summary>
        protected virtual void Start()
        {
            _controller = GetComponent<CorgiController>();
            _animator = GetComponent<Animator>();
            _direction = Vector2.right;
            // _direction always starts as right; this flag only picks the scale sign modifier.
            if (CharacterFacingRight)
            {
                _facingModifier = -1;
            }
            else
            {
                _facingModifier = 1;
            }
            _initialDirection = _direction;
            _initialScale = transform.localScale;
            walkSpeed = Speed;
            // Picks the first patrol point, which Patrol needs because it dereferences
            // choosedpoint.
            InvokeChangePatrol();

            if (stopsWhilePatrol)
            {
                // Starts a self-rescheduling pause loop that runs for the life of the component.
                InvokeStopPatrol();
            }

            // Update reads a GameManager from this object every frame, so the scene needs an
            // object with exactly this name carrying that component.
            gameManager = GameObject.Find("GameManagers");


        }        

        /// <summary>
        /// Every frame, we check for walls and perform movement
        /// </summary>
        protected virtual void Update()
        {
            bool humanCanMove = gameManager.GetComponent<GameManager>().CanMove;

            // The halt and the behaviour tree are separate checks. When isHide is set, the force
            // is zeroed but the tree still runs; when isStop is set, only the halt applies.
            if(!humanCanMove || isStop || isHide)
            {
                _controller.SetHorizontalForce(0f);

                if (_animator != null)
                {
                    _animator.SetFloat("Speed", 0f);
                }
            }

            if (humanCanMove && !isStop)
            {
                CheckStates();
                CheckForWalls();
                MonsterTree();
            }

        }

        /// <summary>
        /// Runs before SearchPlayer, so it sees the seePlayer value left by the previous frame.
        /// </summary>
        void CheckStates()
        {
            if (seePlayer)
            {
                // Seeing the player again calls off a stalk that was waiting to end.
                CancelInvoke("InvokeStopStalk");
                callStopStalk = false;
                if (!isSaw)
                {
                    isSaw = true;
                    if (seeClip.Length > 0)
                    {
                        // The sound plays only on a first sighting, until StalkPlayer clears isSaw
                        // again.
                        PersistentSingleton<SoundManager>.Instance.PlaySound(seeClip[Random.Range(0, seeClip.Length)], transform.position, true, true);
                    }
                }
                // A Speed of exactly 1 is the recovery value RoutineAttack sets for 1.8 s, so this
                // check leaves that slowdown alone; isAttacked keeps Speed at 0 during the strike
                // itself.
                if (Speed != 1f && canRun && isAttacked == false)
                {
                    Speed = runSpeed;
                    _animator.SetBool("Running", true);
                }
            }
        }


        /// <summary>
        /// When moving into a wall, reverses _direction and mirrors the scale at once.
        /// </summary>
        private void CheckForWalls()
        {
            if ((_direction.x < 0 && _controller.State.IsCollidingLeft)
            || (_direction.x > 0 && _controller.State.IsCollidingRight))
            {
                isWall = true;
                _direction = -_direction;
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
        }

        /// <summary>
        /// Non-monster characters get only the state check and wall check. SearchPlayer must come
        /// before AttackPlayer because WalkAIRay arms isAttacking during the search.
        /// </summary>
        private void MonsterTree()
        {
            if (monster)
            {
                //Attack and Pursuit Player
                SearchPlayer();
                AttackPlayer();
                //if following the player without seeing it, stalk it
                if (followPlayer && !seePlayer) { StalkPlayer(); }
                //if not see player and not pursuiting player run patrol
                if (!seePlayer && !followPlayer && !isHide) { Patrol(); }

            }


        }
        /// <summary>
        /// Searches for the player and goes to it
        /// </summary>
        private void SearchPlayer()
        {
            // Cleared each call, so sight and attack intent last only as long as a ray keeps
            // hitting.
            seePlayer = false;
            isAttacking = false;
            float viewDistance = ViewDistance;
            Vector2 shootOrigin = new Vector2(transform.position.x + ShootOriginOffset.x, transform.position.y + ShootOriginOffset.y);

            // we cast our ray to the left to look for enemies
            RaycastHit2D hit;

            // The obstacle ray shortens the view. For example, with ViewDistance 10 and a wall at
            // 4, the target ray is only 4 long, so a player at 6 behind the wall goes unseen.
            if (blockView)
            {
                hit = MMDebug.RayCast(shootOrigin, -Vector2.right, ViewDistance, CollisionViewPlataforms, Color.gray, true);
                if (hit)
                {
                    viewDistance = hit.distance;
                }
            }
            // The left side is checked first, so a target on both sides is chased leftward.
            hit = MMDebug.RayCast(shootOrigin, -Vector2.right, viewDistance, characterToFind, Color.gray, true);
            if (hit)
            {
                seePlayer = true;
                followPlayer = true;
                tempPlayerWeapon = hit.transform.gameObject.GetComponent<WeaponController>();
                _direction = -Vector2.right;
                _distance = hit.distance;
            }
            else
            {
                // Resets the length so that shortening from the left-side obstacle does not limit
                // the right-side view.
                viewDistance = ViewDistance;
                if (blockView)
                {
                    hit = MMDebug.RayCast(shootOrigin, Vector2.right, ViewDistance, CollisionViewPlataforms, Color.gray, true);
                    if (hit)
                    {
                        viewDistance = hit.distance;
                    }
                }
                hit = MMDebug.RayCast(shootOrigin, Vector2.right, viewDistance, characterToFind, Color.gray, true);
                if (hit)
                {
                    seePlayer = true;
                    followPlayer = true;
                    tempPlayerWeapon = hit.transform.gameObject.GetComponent<WeaponController>();
                    _direction = Vector2.right;
                    _distance = hit.distance;
                }
            }

            // At this point hit is the successful target hit, because seePlayer is only set right
            // after one.
            if (seePlayer && isWall == false)
            {
                //Flee low health
                if (fleeLowHealth && GetComponent<Health>().CurrentHealth <= lowHealthAmount)
                {
                    // Turns away from the player, whichever side it stands on.
                    _direction = hit.transform.position.x > transform.position.x ? -Vector2.right : Vector2.right;
                    // Schedules the cancel only once. Both flee paths share InvokeCancelFlees,
                    // which turns the behaviour off after four seconds.
                    if (!isCancelFlee) { isCancelFlee = true; Invoke("InvokeCancelFlees", 4f); }

                }
                if (runFromGuns && !isHide)
                {
                    // Reacts only to weapon indices 3 and 4 of the player's WeaponController.
                    if (tempPlayerWeapon.choosedWeapon == 3 || tempPlayerWeapon.choosedWeapon == 4)
                    {
                        _direction = hit.transform.position.x > transform.position.x ? -Vector2.right : Vector2.right;
                        if (canHide) { goHide = true; }
                        if (!isCancelRunFromGuns) { isCancelRunFromGuns = true; Invoke("InvokeCancelFlees", 4f); }

                    }

                }

            }

            if (seePlayer && isHide == false)
            {
                // Moves along whichever _direction was settled above: toward the target or, when
                // fleeing, away from it.
                WalkAIRay();
            }

        }

        private void Patrol()
        {
            // Pins the point to the character's height so WalkAIPosition measures horizontal
            // distance. For example, a point at (10,3) with the AI at (7,0) becomes (10,0), a
            // distance of 3.
            choosedpoint.transform.position = new Vector2(choosedpoint.transform.position.x, transform.position.y);
            if(stopPatrol == true) { return; }
            // With neither patrol flag set, the character stands still when not chasing.
            if (patrolRandomDirection || patrolFixedDirection)
            {
               

                WalkAIPosition(choosedpoint.transform.position, "Patrol");
            }
        }

        private void StalkPlayer()
        {
            // Clearing isSaw lets the next sighting replay the sound.
            isSaw = false;
           
            // Keeps moving with the stale _direction and _distance from the last hit.
            WalkAIRay();
            if(!callStopStalk && seePlayer == false)
            {
                callStopStalk = true;
                // Queued once a stalk begins; it clears followPlayer four seconds later.
                Invoke("InvokeStopStalk", 4f);
            }

        }


        private void AttackPlayer()
        {


            // isAttacked blocks a restart until the melee collider is off; a restart in the cooldown
            // stops the old routine.
            if (isAttacking && !isAttacked && !isStop)
            {
                // Stopping by string only affects coroutines started by string, so both calls use
                // the name.
                StopCoroutine("RoutineAttack");
                StartCoroutine("RoutineAttack");
            }
        }


        /// <summary>
        /// The attack runs in phases. In the first half of MeleeAttackDuration Speed is 0; in the
        /// second half the melee collider is on; then Speed is 1 for 1.8 s before run or walk speed
        /// returns. With a duration of 1, the collider is live from 0.5 s to 1.0 s.
        /// </summary>
        private IEnumerator RoutineAttack()
        {
            isAttacked = true;
            _animator.SetBool("Attack", true);
            _animator.SetBool("Running", false);
            // Requires a second child whose Animator mirrors the attack flag.
            transform.GetChild(1).GetComponent<Animator>().SetBool("Attack", true);
            Speed = 0;
            yield return new WaitForSeconds(MeleeAttackDuration / 2);
            // Indexes seeClip directly, so at least one clip must be assigned for melee monsters.
            PersistentSingleton<SoundManager>.Instance.PlaySound(seeClip[0], transform.position, true, false);
            meleeCollider.enabled = true;
            _animator.SetBool("Attack", false);
            transform.GetChild(1).GetComponent<Animator>().SetBool("Attack", false);
            yield return new WaitForSeconds(MeleeAttackDuration / 2);
            _animator.speed = 1;
            meleeCollider.enabled = false;
            isAttacked = false;
            Speed = 1;
            yield return new WaitForSeconds(1.8f);
            if (canRun && followPlayer)
            {
                Speed = runSpeed;
                _animator.SetBool("Running", true);
            }
            else
            {
                Speed = walkSpeed;
            }

          

        }


        private void WalkAIPosition(Vector2 positionToGo, string fromVoid)
        {
            // Compared with StopDistance below to decide arrival at the patrol point.
            _distance = Vector2.Distance(transform.position, positionToGo);

            // if the target is to our left, we go left, otherwise we go right
            if (transform.position.x - positionToGo.x < 0f)
            {
                _direction = Vector2.right;
            }
            else
            {
                _direction = -Vector2.right;
            }
            // update our controller's horizontal force to move left or right
            _controller.SetHorizontalForce(_direction.x * Speed);

            // Only patrol calls swap points. The exact x comparison holds because Patrol changes
            // only y on the point.
            if (_distance <= StopDistance && fromVoid =="Patrol")
            {
               if(positionToGo.x == pointA.transform.position.x ) { choosedpoint = pointB; }
                if(positionToGo.x == pointB.transform.position.x) { choosedpoint = pointA; }

            }

            // With _facingModifier -1, moving right gives +|x| and moving left gives -|x|; a
            // modifier of 1 inverts both.
            if (_direction == Vector2.right)
            {
                transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x) * _facingModifier, transform.localScale.y, transform.localScale.z);
            }
            else
            {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * _facingModifier, transform.localScale.y, transform.localScale.z);
            }

            if (_animator != null)
            {
                // Animates from the controller's actual velocity rather than from Speed.
                _animator.SetFloat("Speed", Mathf.Abs(_controller.Speed.x));
            }



        }
        private void WalkAIRay()
        {
            
            // For example, with StopDistance 1 and a target at 0.8, the force is zeroed and melee
            // is armed if a meleeCollider is assigned.
            if (_distance > StopDistance)
            {
                _controller.SetHorizontalForce(_direction.x * Speed);
            }

            if (_distance <= StopDistance)
            {
                _controller.SetHorizontalForce(0);
                if(seePlayer && isStop == false && isCancelFlee == false && meleeCollider != null)
                {
                    isAttacking = true;
                }
            }

            // A pending flee overrides the stop: the character keeps moving at run or walk speed
            // even when close.
            if (isCancelFlee  && isHide == false)
            {
                if (canRun)
                {
                   Speed = runSpeed;
                    _animator.SetBool("Running", true);
                }
                else
                {
                    Speed = walkSpeed;
                }
                _controller.SetHorizontalForce(_direction.x * Speed);
            }
            if (_direction == Vector2.right)
            {
                transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x) * _facingModifier, transform.localScale.y, transform.localScale.z);
            }
            else
            {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * _facingModifier, transform.localScale.y, transform.localScale.z);
            }

            if(_animator != null)
            {
                _animator.SetFloat("Speed", Mathf.Abs(_controller.Speed.x));
            }
           
            // Pushing into a wall shows the idle animation while the force is still applied.
            if ((_direction.x < 0 && _controller.State.IsCollidingLeft)
            || (_direction.x > 0 && _controller.State.IsCollidingRight))
            {
                _animator.SetFloat("Speed", 0f);
            }


        }

        void OnTriggerEnter2D(Collider2D col)
        {
           
                if (ghost && col.transform.name == "IsStopCollider")
                {
                    // Cancels a pending restart from an earlier stop zone; other Invokes keep their
                    // time.
                    CancelInvoke("InvokeCancelStop");
                    isStop = true;
                    // Makes the collider solid while the ghost is held in the zone.
                    GetComponent<BoxCollider2D>().isTrigger = false;
                }
                if (ghost && col.transform.name == "IsStopEnd")
                {
                    isStop = true;
                    // This is the component itself, so Update never runs again and the ghost stays
                    // shut down.
                    GetComponent<SupremeAI>().enabled = false;
                    GetComponent<GiveDamageToPlayer>().enabled = false;
                    GetComponent<CorgiController>().enabled = false;
                    GetComponent<BoxCollider2D>().enabled = false;
                    GetComponent<Animator>().SetFloat("Speed", 0);
                    GetComponent<Animator>().enabled = false;
                GetComponent<AudioSource>().volume = 0f;
                }

     
            
        }

        void OnTriggerExit2D(Collider2D col)
        {
            if (ghost && col.transform.name == "IsStopCollider")
            {
                // Resumes the ghost two seconds after it leaves the zone, unless it re-enters
                // first.
                Invoke("InvokeCancelStop",2f);
            }
        }

  
        public void ResetDirection()
        {
            _direction = _initialDirection;
            this.transform.localScale = _initialScale;
        }

        private void InvokeChangePatrol()
        {
            // The integer Random.Range excludes 2, giving an even choice between the two points.
            if (Random.Range(0, 2) == 0)
            {
                choosedpoint = pointA;
            }else
            {
                choosedpoint = pointB;
            }

            // Only random patrols re-pick the point, every 3 to 6 s. Fixed patrols change the
            // point only on arrival.
            if (patrolRandomDirection)
            {
                Invoke("InvokeChangePatrol", Random.Range(3f, 6f));
            }
        }

        private void InvokeStopPatrol()
        {
            // Flips a coin every 3 to 6 s. A pause zeroes the force here because Patrol returns
            // before setting any.
            if (Random.Range(0, 2) == 0)
            {
                stopPatrol = true;
            }else
            {
                stopPatrol = false;
            }

            if (stopPatrol)
            {
                _controller.SetHorizontalForce(0);
                _animator.SetFloat("Speed", 0f);
            }
            Invoke("InvokeStopPatrol", Random.Range(3f, 6f));
        }   
        private void InvokeStopStalk()
        {
            // Ends pursuit, and drops back to walk speed only if the target is out of sight and
            // the character is not hiding.
            followPlayer = false;
            callStopStalk = false;
            if (canRun && seePlayer == false && isHide == false)
            {
                Speed = walkSpeed;
                _animator.SetBool("Running", false);
            }
        }

        private void InvokeCancelFlees()
        {
            // Each flag is checked separately, so each flee mode switches itself off for good
            // after its single four-second window.
            if(fleeLowHealth && isCancelFlee)
            {
                fleeLowHealth = false;
                isCancelFlee = false;
            }
            if(runFromGuns && isCancelRunFromGuns)
            {
                runFromGuns = false;
                isCancelRunFromGuns = false;
            }

        }
        
        private void InvokeCancelStop()
        {
            isStop = false;
            // Turns the collider back into a trigger so stop zones can be entered again.
            GetComponent<BoxCollider2D>().isTrigger = true;
        }



    }
}
