/*
 * Base cell for a vertical list view holding items of type T. DataIndex records which item the
 * cell shows and UpdateContent is the hook that refreshes it. Height, Top and Bottom read and move
 * the RectTransform vertically in anchored coordinates.
 */
using UnityEngine;

namespace JS
{
    public class TableViewCell<T> : ViewController {

        public TableViewCell()
        {
        }

        public virtual void UpdateContent(T itemData)
        {

        }

        public int DataIndex {
            get;
            set;
        }

        /// <summary>
        /// sizeDelta.y equals the real height only when the top and bottom anchors coincide.
        /// </summary>
        public float Height {
            get {
                return CachedRectTransform.sizeDelta.y;
            }
            set {
                Vector2 size = CachedRectTransform.sizeDelta;
                size.y = value;
                CachedRectTransform.sizeDelta = size;
            }
        }

        /// <summary>
        /// Local corner 1 is top-left, measured from the pivot: with height 100 and pivot y 0.5 it
        /// sits at 50, so anchoredPosition.y of -200 gives Top -150, and setting Top to -150 moves
        /// it back to -200.
        /// </summary>
        public float Top {
            get {
                Vector3[] worldCorners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(worldCorners);

                return CachedRectTransform.anchoredPosition.y + worldCorners[1].y;
            }
            set {
                Vector3[] worldCorners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(worldCorners);

                var anchoredPosition = CachedRectTransform.anchoredPosition;
                anchoredPosition.y = value - worldCorners[1].y;
                CachedRectTransform.anchoredPosition = anchoredPosition;
            }
        }

        /// <summary>
        /// Corner 3 is bottom-right, at -50 in the same example, so Bottom is -250; positions
        /// compare only between cells sharing the same anchors.
        /// </summary>
        public float Bottom {
            get {
                Vector3[] worldCorners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(worldCorners);

                return CachedRectTransform.anchoredPosition.y + worldCorners[3].y;
            }
            set {
                Vector3[] worldCorners = new Vector3[4];
                CachedRectTransform.GetLocalCorners(worldCorners);

                var anchoredPosition = CachedRectTransform.anchoredPosition;
                anchoredPosition.y = value - worldCorners[3].y;
                CachedRectTransform.anchoredPosition = anchoredPosition;
            }
        }
    }
}
