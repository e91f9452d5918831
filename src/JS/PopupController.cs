/*
 * Drives one popup's visibility and close paths against a PopupManager stack. Open pushes and
 * shows only when the popup is not already stacked, and Close pops and hides only when it is on
 * top. The close button, the back key and a pointer click each run the matching inspector-assigned
 * UnityEvent when it has persistent listeners, and otherwise fall through to OnClosed, which in
 * turn runs m_OnClosed or Close.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace JS {
	public class PopupController : MonoBehaviour, IPointerClickHandler {
		public PopupManager manager;
		public Button closeButton;
		[SerializeField]
		UnityEvent m_OnClosed = new UnityEvent();

		public bool backKeyPressable = true;
		[SerializeField]
		UnityEvent m_OnBackKeyPressed = new UnityEvent();

	    public bool outsideTouchable = true;
	    [SerializeField]
	    UnityEvent m_OnOutsideTouched = new UnityEvent();

		void Awake() {
		    if (closeButton != null) {
		        closeButton.onClick.AddListener(OnClosed);
		    }
		}

		void OnEnable() {
			// Moving to last sibling makes the re-enabled popup draw above its siblings in the UI.
			transform.SetAsLastSibling ();
		}

	    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	    {
	        if (outsideTouchable && (manager == null || !manager.disableOutsideTouch))
	        {
                // GetPersistentEventCount counts only inspector-assigned listeners, so listeners
                // added at runtime run only when at least one persistent listener also exists.
                if (m_OnOutsideTouched.GetPersistentEventCount() > 0) {
                    m_OnOutsideTouched.Invoke();
                } else {
                    OnClosed();
                }
	        }
	    }

		void OnClosed() {
			if (m_OnClosed.GetPersistentEventCount() > 0) {
				m_OnClosed.Invoke ();
			} else {
				Close();
			}
		}

		public void OnBackKeyPressed() {
		    // Both the popup's own flag and the manager's flag must allow it; with no manager only
		    // the popup's flag counts.
		    if (backKeyPressable && (manager == null || !manager.disableBackKey)) {
		        if (m_OnBackKeyPressed.GetPersistentEventCount() > 0) {
		            m_OnBackKeyPressed.Invoke();
		        } else {
                    OnClosed();
		        }
		    }
		}

		/// <summary>
		/// With no manager, or when already stacked, nothing happens.
		/// </summary>
		public void Open() {
			if (manager != null && !manager.Contains (this)) {
				manager.Push (this);
				Show ();
			}
		}

		public void Close() {
			// Only the topmost popup can close itself; a popup covered by another stays open.
			if (manager != null && manager.Peek () == this) {
				manager.Pop ();
				Hide ();
			}
		}

		void Show() {
			gameObject.SetActive (true);
		}

		void Hide() {
			gameObject.SetActive (false);
		}
	}
}
