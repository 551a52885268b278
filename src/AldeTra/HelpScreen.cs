/*
 * Builds a help screen with a column of topic toggles and a right-hand text area. Init clones a
 * template toggle until there are nIndexes of them, keys each label by its 1-based position and
 * shows topic 1. Turning a toggle on maps its position in _toggles to the matching help text. Show
 * stops every scroll view, returns it to the top and hides the message popup. The contact and
 * bug-report buttons open that popup with false and true.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AldeTra.Interfaces;

namespace AldeTra {
	public class HelpScreen : ScreenViewBase, IScreenView {
		public ReportMessagePopup messageBox;
		public int nIndexes = 18;
		
		private List<Toggle> _toggles;
		private Toggle _template;
		private ToggleGroup _toggleGroup;
		private MultiLangText _rightText;
		private GameObject _leftContent;
		private ScrollRect[] _scrolls;
		
		private const string title_format = "help_title{0}";
		private const string text_format = "help_text{0}";

		public void Show() {
			base.Show();
			
			for(int i = 0; i < _scrolls.Length; i++) {
				_scrolls[i].StopMovement();
				_scrolls[i].verticalNormalizedPosition = 1;
			}

			messageBox.Hide();
		}

		protected override void Init() {
			base.Init();

			_rightText = transform.Find("RightCollumn").GetComponentInChildren<MultiLangText>(true);
			_toggleGroup = GetComponentInChildren<ToggleGroup>(true);
			_template = GetComponentInChildren<Toggle>(true);
			_leftContent = _template.transform.parent.gameObject;
			_scrolls = GetComponentsInChildren<ScrollRect>(true);
			
			var mlItem = _template.GetComponentInChildren<MultiLangText>(true);
			mlItem.key = string.Format(title_format, "1");
			mlItem.SetTexts();

			_toggles = new List<Toggle>();
			_toggles.Add(_template);
			_template.onValueChanged.AddListener(OnToggleChanged);

			// The template already serves as topic 1, so cloning starts at i = 1; with nIndexes 18
			// this makes 17 clones named Toggle2 to Toggle18, keyed help_title2 to help_title18.
			for (int i = 1; i < nIndexes; i++) {
				var clone = Instantiate(_template.gameObject, _leftContent.transform);
				clone.name = "Toggle" + (i + 1);
				mlItem = clone.GetComponentInChildren<MultiLangText>(true);
				mlItem.key = string.Format(title_format, i + 1);
				mlItem.SetTexts();

				var toggle = clone.GetComponent<Toggle>();

				clone.transform.SetAsLastSibling();
				toggle.isOn = false;
				_toggles.Add(toggle);
				toggle.onValueChanged.AddListener(OnToggleChanged);
			}
			
			ShowInfo(1);
		}

		private void OnToggleChanged(bool val) {
			// Off events are ignored, because the toggle being deselected also raises this event.
			if (!val) {
				return;
			}

			// If no toggle is active, IndexOf gives -1 and ShowInfo(0) is rejected by its range
			// check. The third toggle gives index 2 and shows help_text3.
			var toggle = _toggleGroup.ActiveToggles().FirstOrDefault();
			int index = _toggles.IndexOf(toggle);
			
			ShowInfo(index + 1);
		}

		private void ShowInfo(int index) {
			if(index < 1 || index > nIndexes) {
				return;
			}

			_scrolls[1].verticalNormalizedPosition = 1;

			_rightText.key = string.Format(text_format, index);
			_rightText.SetTexts();
			
			_rightText.GetComponent<TransitionIn>().Start();
		}

		public void ContactButton() {
			messageBox.Show(false);
		}

		public void ReportBug() {
			messageBox.Show(true);			
		}
		
	}
}
