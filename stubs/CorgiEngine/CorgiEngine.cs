// Stand-in for the Corgi Engine asset (MoreMountains.CorgiEngine): a plain replacement written
// for this project from what src/ calls, not the asset's code.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class CharacterBehaviorState
    {
        public bool MeleeAttacking;
    }

    public class CharacterBehaviorPermissions
    {
        public bool ShootEnabled = true;
        public bool MeleeAttackEnabled = true;
    }

    public class CharacterBehavior : MonoBehaviour
    {
        public int Health = 100;
        public int MaxHealth = 100;
        public bool StopMove;
        public bool CombatMove;
        public CharacterBehaviorState BehaviorState = new CharacterBehaviorState();
        public CharacterBehaviorPermissions Permissions = new CharacterBehaviorPermissions();

        public void GiveHealth(int health, GameObject instigator) => Health = Math.Min(Health + health, MaxHealth);

        public void StopMovement()
        {
            StopMove = true;
            GetComponent<CorgiController>().SetHorizontalForce(0);
        }

        public void Flip() =>
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    public class CorgiControllerState
    {
        public bool IsCollidingLeft;
        public bool IsCollidingRight;
    }

    /// <summary>Moves its object by Speed each step; the scene sets the State flags.</summary>
    public class CorgiController : MonoBehaviour
    {
        public Vector2 Speed;
        public CorgiControllerState State = new CorgiControllerState();

        public void SetHorizontalForce(float x) => Speed.x = x;

        void FixedUpdate() => transform.position += (Vector3)(Speed * Time.deltaTime);
    }

    [RequireComponent(typeof(CharacterBehavior))]
    public class CharacterMelee : MonoBehaviour
    {
        public CharacterBehavior _characterBehavior;
        public bool isAttacking;

        void Awake() => _characterBehavior = GetComponent<CharacterBehavior>();

        public void Melee()
        {
            if (!_characterBehavior.Permissions.MeleeAttackEnabled)
                return;
            // The attack lasts 0.3 s.
            isAttacking = true;
            Invoke("MeleeEnd", 0.3f);
        }

        void MeleeEnd() => isAttacking = false;
    }

    [RequireComponent(typeof(CharacterBehavior))]
    public class CharacterShoot : MonoBehaviour
    {
        public Weapon _weapon;
        public bool isShooting;

        public void ShootOnce()
        {
            if (_weapon == null || !GetComponent<CharacterBehavior>().Permissions.ShootEnabled)
                return;
            isShooting = true;
            Invoke("ShootEnd", 0.2f);
        }

        void ShootEnd() => isShooting = false;

        /// <summary>Drops the held weapon and holds a copy of the new one.</summary>
        public void ChangeWeapon(Weapon newWeapon)
        {
            if (_weapon != null)
                Destroy(_weapon.gameObject);
            _weapon = Instantiate(newWeapon, transform.position, transform.rotation);
            _weapon.transform.SetParent(transform);
        }
    }

    public class Weapon : MonoBehaviour
    {
    }

    public class MeleeWeapon : MonoBehaviour
    {
    }

    public class GiveDamageToPlayer : MonoBehaviour
    {
    }

    public class CheckPoint : MonoBehaviour
    {
    }

    public interface IPlayerRespawnListener
    {
        void onPlayerRespawnInThisCheckpoint(CheckPoint checkpoint, CharacterBehavior player);
    }

    public class Health : MonoBehaviour
    {
        public int CurrentHealth;
    }

    /// <summary>Flies along its direction at 10 units a second, plus the shooter's speed.</summary>
    public class Projectile : MonoBehaviour
    {
        public Vector2 Direction;
        Vector2 _shooterSpeed;

        public void Initialize(GameObject owner, Vector2 direction, Vector2 shooterSpeed)
        {
            Direction = direction;
            _shooterSpeed = shooterSpeed;
        }

        void FixedUpdate() => transform.position += (Vector3)((Direction * 10 + _shooterSpeed) * Time.deltaTime);
    }

    public class SoundManager : PersistentSingleton<SoundManager>
    {
        /// <summary>
        /// Plays the clip on a new object named after it at that position, which goes when the clip
        /// ends. The two flags of the asset's call are taken as given; nothing is heard here.
        /// </summary>
        public AudioSource PlaySound(AudioClip sfx, Vector3 location, bool flag, bool otherFlag = false)
        {
            var host = new GameObject(sfx.name);
            host.transform.position = location;
            AudioSource source = host.AddComponent<AudioSource>();
            source.clip = sfx;
            source.Play();
            StartCoroutine(DestroyAfter(host, sfx.length));
            return source;
        }

        IEnumerator DestroyAfter(GameObject host, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Destroy(host);
        }
    }

    public class CameraController : MonoBehaviour
    {
        public Vector3 CameraOffset;
        public float MinimumZoom;
        public float MaximumZoom;
    }

    public class GameManager : MonoBehaviour
    {
        public bool CanMove = true;
    }

    public class GUIManager : MonoBehaviour
    {
        public bool FaderState;

        public void FaderOn(bool state, float duration) => FaderState = state;
    }

    public class LoadingSceneManager : MonoBehaviour
    {
        public static void LoadScene(string sceneToLoad) => SceneManager.LoadScene(sceneToLoad);
    }

    public class DialogueZone : MonoBehaviour
    {
        public string[] Dialogue;
    }
}

namespace MoreMountains.Tools
{
    public class PersistentSingleton<T> : MonoBehaviour where T : Component
    {
        static T _instance;

        /// <summary>The one instance, made on a new object when there is none.</summary>
        public static T Instance => _instance != null ? _instance : _instance = new GameObject(typeof(T).Name).AddComponent<T>();
    }

    public static class MMDebug
    {
        public static RaycastHit2D RayCast(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask, Color color, bool drawGizmo) =>
            Physics2D.Raycast(rayOriginPoint, rayDirection, rayDistance, mask);
    }

    public static class MMAnimator
    {
        public static void UpdateAnimatorFloat(Animator animator, string parameterName, float value) =>
            animator.SetFloat(parameterName, value);
    }
}
