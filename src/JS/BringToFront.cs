/*
 * On every enable, makes this transform its parent's last sibling.
 */
using UnityEngine;

namespace JS
{
    public class BringToFront : MonoBehaviour
    {
        void OnEnable()
        {
            transform.SetAsLastSibling();
        }
    }
}
