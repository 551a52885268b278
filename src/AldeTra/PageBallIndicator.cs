/*
 * Draws page indicator dots: one "off" dot per page, placed by a horizontal layout group, and a
 * single "on" dot moved onto the current page's dot. A rebuild clears the group's children, sizes
 * the group and this object to fit the dots, and then places the on dot. In play mode the on dot
 * is placed at the end of the frame, and _building makes further rebuilds and page changes wait
 * until then. In edit mode both steps run at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    [ExecuteInEditMode]
    public class PageBallIndicator : PanelView
    {
        public int numPages;
        public int currentPage;

        public Transform ballTemplateOn;
        public Transform ballTemplateOff;

        private HorizontalLayoutGroup _layoutGroup;
        private Transform _ballOn;
        private RectTransform _rect;

        private Transform[] _ballsOff;
        private bool _building;

        protected override void Init()
        {
            base.Init();

            _layoutGroup = GetComponentInChildren<HorizontalLayoutGroup>();
            _rect = GetComponent<RectTransform>();
        }

        [ContextMenu("Rebuild")]
        public void ReBuild()
        {
            if (!_initialized) Init();

            // While a play-mode rebuild is waiting for the end of the frame, further calls do
            // nothing.
            if (_building) return;

            if (Application.isPlaying)
            {
                _building = true;
                StartCoroutine(ReBuildAsync());
            }
            else
            {
                BuildBackBalls();
                BuildFrontBall();
                _building = false;
            }
            
        }

        private IEnumerator ReBuildAsync()
        {
            BuildBackBalls();

            // Waiting for the end of the frame gives the layout group time to place the new dots,
            // so their positions can be read when the on dot is moved.
            yield return new WaitForEndOfFrame();

            BuildFrontBall();
            _building = false;

            yield return null;
        }

        private void BuildBackBalls()
        {
            _layoutGroup.transform.RemoveAllChildren();
            RectTransform group = _layoutGroup.GetComponent<RectTransform>();
            // Width is pages × (dot width + spacing) − spacing, which leaves no trailing gap. For
            // example, 5 pages of 20-unit dots with spacing 10 give 5 × 30 − 10 = 140.
            group.SetWidth(numPages * (ballTemplateOff.GetComponent<Image>().rectTransform.sizeDelta.x + _layoutGroup.spacing) - _layoutGroup.spacing);
            _rect.SetWidth(group.sizeDelta.x);

            //number of balls
            _ballsOff = new Transform[numPages];
            for (int i = 0; i < numPages; i++)
            {
                Transform ball = Instantiate(ballTemplateOff);
                ball.SetParent(_layoutGroup.transform, false);
                ball.localScale = Vector3.one;

                _ballsOff[i] = ball;
            }
        }

        private void BuildFrontBall()
        {
            // An existing direct child named BallOn is reused, so repeated rebuilds do not add
            // more on dots.
            var front = transform.Find("BallOn");
            if (front)
            {
                _ballOn = front;
            }
            else
            {
                _ballOn = Instantiate(ballTemplateOn);
                _ballOn.gameObject.name = "BallOn";
                _ballOn.SetParent(transform, false);
                _ballOn.SetAsLastSibling();
            }
            _ballOn.position = _ballOn.localPosition = Vector3.zero;

            // Every rebuild resets the indicator to page 1.
            SetCurrentPage(1);
        }

        [ContextMenu("Set Current Page")]
        public void SetCurrentPage()
        {
            SetCurrentPage(currentPage);
        }

        public void SetCurrentPage(int page)
        {
            // In play mode the move runs in a coroutine that waits while a rebuild is still
            // placing its dots.
            if (Application.isPlaying)
            {
                StartCoroutine(SetCurrentAsync(page));
            }
            else
            {
                // Clamps the page to 1..numPages; for example, 0 becomes 1, and 9 with 5 pages
                // becomes 5. Pages are 1-based, so the dot used is index page − 1.
                currentPage = page;
                currentPage = Mathf.Min(currentPage, numPages);
                currentPage = Mathf.Max(1, currentPage);
                _ballOn.position = _ballsOff[currentPage-1].position;
            }
            
        }

        private IEnumerator SetCurrentAsync(int page)
        {
            while (_building) yield return null;

            currentPage = page;
            currentPage = Mathf.Min(currentPage, numPages);
            currentPage = Mathf.Max(1, currentPage);

            _ballOn.position = _ballsOff[currentPage-1].position;
        }
    }
}
