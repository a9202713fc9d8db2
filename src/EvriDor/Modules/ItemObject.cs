using UnityEngine;

namespace EvriDor.Modules
{
    /// <summary>
    /// Base of the level items. ChildCollider forwards its trigger and collision events here.
    /// </summary>
    public class ItemObject : MonoBehaviour
    {
        public virtual void OnChildTriggerEnter()
        {
        }

        public virtual void OnChildCollisionEnter()
        {
        }
    }
}
