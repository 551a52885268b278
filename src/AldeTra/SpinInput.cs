/*
 * Turns drags on a Content RectTransform into a snapping spinner along one axis. OnBeginDrag
 * records the start coordinate, and OnDrag moves Content clamped between 0 and _numElements *
 * ItemStep. OnEndDrag picks a target index from the drag direction and the current offset, then
 * MoveToIndex tweens Content to index * ItemStep with LeanTween. _numElements holds the last valid
 * index, set by CreateList or SetChildTypes, and _index changes only when a move is accepted.
 */
using System;
using System.Collections.Generic;
using AldeTra;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AldeTra
{
    [ExecuteInEditMode()]
    public class SpinInput : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
    {
        public Transform ChildElementType;

        public float DragSpeed = 1.2f;

        public float AnimSpeed = 0.2f;
        public bool Horizontal;
        public RectTransform Content;
        /// <summary>
        /// Distance in Content units between neighbouring items; index i sits at i * ItemStep. It
        /// must be nonzero, because OnEndDrag divides by it.
        /// </summary>
        public int ItemStep;

        private int _index;
        private List<Transform> _elements = new List<Transform>();
        /// <summary>
        /// Pointer coordinate on the active axis when the drag began, truncated to int.
        /// </summary>
        private int _dragStart;

        /// <summary>
        /// Highest valid index, one less than the element count.
        /// </summary>
        [SerializeField] private int _numElements;

        [SerializeField]
        private int _calculatedIndex;

        public int Index
        {
            get { return _index; }
        }

        public List<Transform> Elements
        {
            get { return _elements; }
        }

        /// <summary>
        /// Jumps straight there with zero tween duration.
        /// </summary>
        public void GotoIndex(int newIndex)
        {
            MoveToIndex(newIndex, 0);
        }

        public void SetChildTypes<T>()
        {
            // Counts the T components under Content and subtracts one to get the highest index;
            // GetComponentsInChildren also counts a T on Content itself.
            _numElements = Content.GetComponentsInChildren<T>().Length - 1;
        }

        /// <summary>
        /// Clears Content and the list, then adds numChilds fresh copies of ChildElementType in
        /// order.
        /// </summary>
        public void CreateList(int numChilds)
        {
            Content.RemoveAllChildren();

            Elements.Clear();
            _numElements = numChilds - 1;
            for (int i = 0; i < numChilds; i++)
            {
                Transform newChild = Instantiate(ChildElementType, Vector3.zero, Quaternion.identity);
                newChild.SetParent(Content, false);
                Elements.Add(newChild);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Direction is +1 when the end coordinate is greater than the start and -1 otherwise,
            // including when the pointer did not move.
            int direction = (int) (Horizontal ? eventData.position.x : eventData.position.y) > _dragStart ? 1 : -1;
            var calculatedIndex = _index;
            if (direction < 0)
            {
                // Backward: truncates the offset to an index. For example, offset 250 with
                // ItemStep 100 gives 2.
                _calculatedIndex = (int) ((Horizontal ? Content.anchoredPosition.x : Content.anchoredPosition.y) / ItemStep);
                calculatedIndex = _calculatedIndex;
            }

            if (direction > 0)
            {
                // Forward: the same truncation plus one, so offset 250 with ItemStep 100 gives 3.
                _calculatedIndex = (int) ((Horizontal ? Content.anchoredPosition.x : Content.anchoredPosition.y) / ItemStep) + 1;
                calculatedIndex = _calculatedIndex;
            }

            _calculatedIndex = calculatedIndex;

            MoveToIndex(calculatedIndex, AnimSpeed);
        }

        private void MoveToIndex(int newIndex, float speed)
        {
            // Out-of-range targets are ignored, leaving _index and Content where they were.
            if (newIndex < 0 || newIndex > _numElements)
            {
                return;
            }

            int newPosition = newIndex * ItemStep;
            _index = newIndex;
            if (Horizontal)
            {
                LeanTween.moveX(Content, newPosition, speed).setEase(LeanTweenType.easeInOutQuad);
            }
            else
            {
                LeanTween.moveY(Content, newPosition, speed).setEase(LeanTweenType.easeInOutQuad);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _dragStart = Horizontal ? (int) eventData.position.x : (int) eventData.position.y;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (Horizontal)
            {
                // Clamps the offset to the range 0 to _numElements * ItemStep. For example, five
                // elements with step 100 allow 0 to 400.
                Content.anchoredPosition = new Vector2(
                    Math.Max(
                        Math.Min(Content.anchoredPosition.x + eventData.delta.x * DragSpeed, _numElements * ItemStep), 0),
                    Content.anchoredPosition.y);
            }
            else
            {
                Content.anchoredPosition = new Vector2(Content.anchoredPosition.x,
                    Math.Max(
                        Math.Min(Content.anchoredPosition.y + eventData.delta.y * DragSpeed, _numElements * ItemStep),
                        0));
            }
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Returns null for any index outside 0 to _numElements.
        /// </summary>
        public Transform GetElement(int index)
        {
            if (index < 0 || index > _numElements)
            {
                return null;
            }

            return _elements[index];
        }
    }
}
