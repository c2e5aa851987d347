using UnityEngine;
using MoreMountains.Tools;


namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this ability to a character and it'll be able to shoot stuff in front of it
	/// </summary>
	public class AIShootOnSight : MonoBehaviour 
		{

		/// the projectile to shoot
		public Projectile  Projectile ;
		/// the delay between two shots
		public float  FireRate  = 1f;
		/// the distance at which the character will look for targets
		public float  ShootDistance  = 10f;
		public Vector2  ShootOriginOffset  = new Vector2(0f,0f);	

		protected float _canFireIn;
		protected Vector2 _direction;
		protected Vector2 _directionLeft;
		protected Vector2 _directionRight;
		protected CorgiController _controller;
        public HideSpot hideSpot;
        public AudioClip shootFX;


		/// <summary>
		/// On Start, we initialize our various components and state
		/// </summary>
		protected virtual void Start () 
			{			
			_directionLeft = new Vector2(-1f,0f);
			_directionRight = new Vector2(1f,0f);	
			_controller=GetComponent<CorgiController>();
			}

		/// <summary>
		/// on FixedUpdate, we look for the player in front of us and shoot at it
		/// </summary>
		protected virtual void FixedUpdate () 
			{	
			// we decrease the timer between two shots
			if ((_canFireIn -= Time.deltaTime) > 0)
			{
				GetComponent<Animator>().SetBool("Attack",false);
					return;
			}
					// we decide where to cast our ray based on where the character is facing
			if (transform.localScale.x < 0)
				{
				_direction=-_directionLeft;
				}
			else
				{
				_direction=-_directionRight;
                }

            Vector2 shootOrigin = new Vector2(transform.position.x + ShootOriginOffset.x, transform.position.y + ShootOriginOffset.y);
			// A platform cancels the shot only when it is nearer than the player.
			RaycastHit2D hit=MMDebug.RayCast (shootOrigin,_direction,ShootDistance,1<<LayerMask.NameToLayer("Player"),Color.yellow, true);
			hit=MMDebug.RayCast (shootOrigin,_direction,hit ? hit.distance : ShootDistance,1<<LayerMask.NameToLayer("Platforms"),Color.yellow, true);
            if (hit) { return; }

			hit=MMDebug.RayCast (shootOrigin,_direction,ShootDistance,1<<LayerMask.NameToLayer("Player"),Color.yellow, true);
			if (hit)
			{
                // Requires a SoldierAI on the same object. Hidden soldiers do not shoot from here.
                if (GetComponent<SoldierAI>().isHide) { return; }
                {
                    GetComponent<SoldierAI>().Speed = 0;
                    GetComponent<SoldierAI>().isFiring = true;
                    // Halts the soldier for 0.5 s. InvokeReset then sets its speed to 6.
                    Invoke("InvokeReset", 0.5f);
                    GetComponent<Animator>().SetBool("Attack", true);
                    Projectile projectile = Instantiate(Projectile, shootOrigin, transform.rotation);
                    // Adds a random spread of up to 5 degrees either way and passes on the
                    // shooter's velocity.
                    projectile.Initialize(gameObject, Quaternion.Euler(0f, 0f, Random.Range(-5f, 5f)) * _direction, _controller.Speed);
                    PersistentSingleton<SoundManager>.Instance.PlaySound(shootFX, transform.position, true, false);
                    // With FireRate 1, at most one shot per second.
                    _canFireIn = FireRate;
                }
            }



        }

        /// <summary>
        /// Skips the cooldown and both raycasts. Fires along the last direction set in FixedUpdate.
        /// </summary>
        public void HideFiring()
        {
            Vector2 shootOrigin = new Vector2(transform.position.x + ShootOriginOffset.x, transform.position.y + ShootOriginOffset.y);
            GetComponent<SoldierAI>().isFiring = true;
            Invoke("InvokeReset", 0.2f);
            GetComponent<Animator>().SetBool("Attack", true);
            Projectile projectile = Instantiate(Projectile, shootOrigin, transform.rotation);
            projectile.Initialize(gameObject, Quaternion.Euler(0f, 0f, Random.Range(-5f, 5f)) * _direction, _controller.Speed);
            PersistentSingleton<SoundManager>.Instance.PlaySound(shootFX, transform.position, true, false);
        }

        private void InvokeReset()
        {
            GetComponent<SoldierAI>().Speed = 6;
            GetComponent<SoldierAI>().isFiring = false;
            GetComponent<Animator>().SetBool("Attack", false);

            // While hidden, control goes back to the hide spot after each shot.
            if(GetComponent<SoldierAI>().isHide == true && hideSpot != null)
            {
                hideSpot.HideEnemy();
            }

        }
	}
}
