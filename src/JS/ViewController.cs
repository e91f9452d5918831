/*
 * Base component for UI views: it caches its RectTransform, which RequireComponent guarantees, and
 * exposes a Title that subclasses may override; the default returns empty and ignores assignments.
 */
using UnityEngine;

namespace JS {
	[RequireComponent(typeof(RectTransform))]
	public class ViewController : MonoBehaviour {
	    private RectTransform cachedRectTransform;
        public RectTransform CachedRectTransform
        {
            get
            {
                // Unity's null check is also true for a destroyed component, so the lookup repeats
                // in that case.
                if (cachedRectTransform == null)
                {
                    cachedRectTransform = GetComponent<RectTransform>();
                }
                return cachedRectTransform;
            }
        }

		public virtual string Title {
			get
			{
				return string.Empty;
			}

			set { }
		}
	}
}
