using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The dialogue zone of a moral choice: Multilanguage sets its lines where the object has no
    /// DialogueZone.
    /// </summary>
    public class DialogueZoneMoral : MonoBehaviour
    {
        public string[] Dialogue;
    }
}
