/*
 * Shows one question and its answer buttons, and reports the clicked answer index through
 * AnswerEvent. Show activates and clears the panel, SetData fills the texts, and ShowQuestion
 * fades the question in. ShowAnswers then fades the answers in one by one; it keeps the indices
 * given to HideWrongs inactive and makes each button clickable only when its own fade completes.
 * Hide resets the hidden list, and disabling the object blanks the texts and alpha.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class QuestionView : PanelView
    {
        public MaskableGraphic question;
        public Button[] answers;
        public Action<int> AnswerEvent;

        /// <summary>
        /// Answer indices to keep hidden. The list starts empty, is set by HideWrongs and is reset
        /// by Hide, so it lasts for one question.
        /// </summary>
        private int[] _wrongs = new int[0];

        protected override void Init()
        {
            base.Init();
            // When no buttons are assigned, every Button under the panel, including inactive ones,
            // becomes an answer in hierarchy order.
            if (answers == null)
            {
                answers = GetComponentsInChildren<Button>(true);
            }
        }

        public void OnClick(int index)
        {
            AnswerEvent.SafeInvoke(index);
        }

        protected override void OnEnable()
        {
            if (!_initialized)
            {
                Init();
            }
        }

        protected override void OnDisable()
        {
            Clear();
        }

        public void ShowQuestion()
        {
            question.FadeIn(0.6f, delay: 0);
        }

        public void ShowAnswers()
        {
            float delayTime = 0.3f;
            for (int i = 0; i < answers.Length; ++i)
            {
                if (Array.IndexOf(_wrongs, i) >= 0)
                {
                    answers[i].gameObject.SetActive(false);
                }
                else
                {
                    answers[i].gameObject.SetActive(true);
                    answers[i].interactable = false;
                    // Fades are staggered by 0.3 s per index, so answer 3 starts at 0.9 s even
                    // when an earlier answer is hidden. Each button stays non-interactable until
                    // its own fade finishes.
                    answers[i].GetComponent<MaskableGraphic>().FadeIn(0.5f, delay: delayTime * i).setOnComplete(OnAnimComplete, answers[i]);
                }
            }
        }

        private void OnAnimComplete(object button)
        {
            (button as Button).interactable = true;
        }

        public void SetData(QuestionData data)
        {
            if (!_initialized)
            {
                Init();
            }
            question.GetComponentInChildren<Text>().text = data.question;
            // Button i gets answer text i.
            var texts = new string[] { data.ans0, data.ans1, data.ans2, data.ans3 };
            for (int i = 0; i < answers.Length; ++i)
            {
                answers[i].GetComponentInChildren<Text>(true).text = texts[i];
            }
        }

        public void Clear()
        {
            if (!_initialized)
            {
                Init();
            }
            question.GetComponentInChildren<Text>(true).text = string.Empty;
            question.SetAlpha(0);
            for (int i = 0; i < answers.Length; ++i)
            {
                answers[i].GetComponent<MaskableGraphic>().SetAlpha(0);
                answers[i].GetComponentInChildren<Text>(true).text = string.Empty;
                answers[i].interactable = false;
            }
        }

        public void HideWrongs(int[] wrongs)
        {
            // The list is kept so that a later ShowAnswers leaves these answers inactive instead
            // of turning them back on.
            _wrongs = wrongs;
            for (int i = 0; i < wrongs.Length; ++i)
            {
                answers[wrongs[i]].gameObject.SetActive(false);
            }
        }

        public override void Show()
        {
            if (!_initialized)
            {
                Init();
            }
            gameObject.SetActive(true);
            // Clearing after activation resets the alpha and texts, so nothing from the previous
            // question stays visible before SetData and the fades.
            Clear();
        }

        public override void Hide()
        {
            _wrongs = new int[0];
            gameObject.SetActive(false);
        }
    }
}
