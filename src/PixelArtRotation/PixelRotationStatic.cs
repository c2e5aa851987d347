/*
 * Replaces a sprite renderer's sprite with a pixel-rotated copy. The angle comes from the object's
 * Z rotation, and the transform is then zeroed so only the pixels turn. Awake captures the angle,
 * the renderer, an optional animator and the original sprite. Start re-checks the filter and
 * animator state and calls Rotate once. Rotate copies the sprite's rect out of its texture, hands
 * it to Rotation, and caches the result by angle and sprite name so a repeated pair reuses the
 * earlier sprite.
 */
using System.Collections.Generic;
using PixelArtRotation.Internal;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Rotation = PixelArtRotation.Internal.Rotation;

namespace PixelArtRotation
{
    public class PixelRotationStatic : MonoBehaviour
    {
        /// <summary>
        /// Applied to every texture built in Rotate; a change detected by CheckFilter empties the
        /// cache.
        /// </summary>
        [Header("Angle is based on Rotation Z")] [Space(15)]
        public FilterMode Filter;

        public int PixelsPerUnit;


        /// <summary>
        /// Whole degrees: the cast truncates, so a Z rotation of 45.9 becomes 45.
        /// </summary>
        private int Angle;
        private Dictionary<string, Sprite> _possibleRotations;
        private SpriteRenderer _renderer;
        private Animator _animator;
        private Rotation _rotator;
        private Sprite _spriteToRotate;
        private Texture2D _currentTexture;
        private string _currentKey;
        private FilterMode _oldFilter;
        private Sprite _originalSprite;
        private bool _useAnimator;


        private void Awake()
        {

            // Read before the rotation is cleared below; eulerAngles.z lies in 0 to 360, so -90
            // set in the inspector arrives as 270.
            Angle = (int) transform.rotation.eulerAngles.z;

            // Zeroed so the transform does not turn the already rotated pixels a second time.
            transform.rotation = Quaternion.Euler(0, 0, 0);
            _renderer = GetComponent<SpriteRenderer>();
            _animator = GetComponent<Animator>();
            // Captured before Rotate replaces renderer.sprite, so without an animator each
            // rotation starts from the unrotated sprite.
            _originalSprite = _renderer.sprite;
            _possibleRotations = new Dictionary<string, Sprite>();
            _currentKey = string.Empty;
            _oldFilter = Filter;
            _useAnimator = _animator != null ? _animator.enabled : false;
        }

        private void Start()
        {
            
            CheckFilter();
            CheckAnimator();
            Rotate();
        }

        void CheckFilter()
        {
            // _oldFilter starts equal to Filter in Awake, so this clears only when Filter changed
            // since then.
            if (Filter != _oldFilter)
            {
                ResetDictionary();
                _oldFilter = Filter;
            }
        }

        void CheckAnimator()
        {
            _useAnimator = _animator != null && _animator.enabled;
        }

        void ResetDictionary()
        {
            _possibleRotations.Clear();
            _currentKey = string.Empty;
        }

        void Rotate()
        {
            // With an enabled animator the frame it is showing is rotated; otherwise the sprite
            // captured in Awake is used.
            _spriteToRotate = _useAnimator ? _renderer.sprite : _originalSprite;

            // For example, angle 90 and sprite "hero_0" give "90_hero_0"; two sprites sharing a
            // name and an angle share one entry.
            _currentKey = Angle + "_" + _spriteToRotate.name;

            if (!_possibleRotations.ContainsKey(_currentKey))
            {
                // The texture matches the sprite's rect, not the whole sheet. For example, a 16x24
                // sprite at (32,0) gives a 16x24 texture filled from that region.
                _currentTexture = new Texture2D((int) _spriteToRotate.rect.width,
                    (int) _spriteToRotate.rect.height);
                _currentTexture.name = _spriteToRotate.name;
                _currentTexture.filterMode = Filter;
                // GetPixels on the source texture needs it to be read/write enabled in its import
                // settings.
                _currentTexture.SetPixels(_spriteToRotate.texture.GetPixels((int) _spriteToRotate.rect.position.x,
                    (int) _spriteToRotate.rect.position.y, (int) _spriteToRotate.rect.width,
                    (int) _spriteToRotate.rect.height));
                // Sprite.pivot is in pixels relative to the sprite's rect, which lines up with the
                // origin of the copied texture.
                _rotator = new Rotation(_currentTexture, _spriteToRotate.pivot, PixelsPerUnit);

                var sprite = _rotator.RotateTexture(Angle);
                sprite.name = _currentTexture.name;
                _possibleRotations.Add(_currentKey, sprite);
            }

            // Fresh and cached results both go through the dictionary, so the renderer shows the
            // stored sprite for the current key.
            _renderer.sprite = _possibleRotations[_currentKey];
        }
    }
}
