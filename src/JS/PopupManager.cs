/*
 * Holds the stack of open popups and two flags that every PopupController using this manager
 * checks before closing on back key or outside touch.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JS {
	public class PopupManager : MonoBehaviour {
		public bool disableBackKey;
        public bool disableOutsideTouch;

		private Stack<PopupController> stackedPopups = new Stack<PopupController>();
		public void Push(PopupController popup) {
			stackedPopups.Push (popup);
		}

		/// <summary>
		/// Returns null on an empty stack, where Stack.Pop would throw.
		/// </summary>
		public PopupController Pop () {
			if (stackedPopups.Count > 0) {
				return stackedPopups.Pop ();
			}
			return null;
		}

		/// <summary>
		/// Linear search over the stack; PopupController.Open uses it to block duplicate pushes.
		/// </summary>
		public bool Contains(PopupController popup) {
			return stackedPopups.Contains (popup);
		}

		public PopupController Peek() {
			if (stackedPopups.Count > 0) {
				return stackedPopups.Peek ();
			}

			return null;
		}
	}
}
