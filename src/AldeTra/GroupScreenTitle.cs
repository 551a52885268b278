/*
 * Adds left and right buttons that forward their clicks to two UnityEvents, plus a second
 * localized text used as the subtitle. SetTitle runs Init lazily, then sets the title and subtitle
 * keys.
 */
using UnityEngine;
using UnityEngine.UI;
using AldeTra;
using UnityEngine.Events;

namespace AldeTra
{
	public class GroupScreenTitle : ScreenTitle
	{
		public Button leftButton;
		public Button rightButton;
		public UnityEvent OnLeftButton = new UnityEvent();
		public UnityEvent OnRightButton = new UnityEvent();
		MultiLangText _multilangSub;
		public override void Init()
		{
			base.Init();
			leftButton.onClick.AddListener(() => OnLeftButton.Invoke());
			rightButton.onClick.AddListener(() => OnRightButton.Invoke());
			var multis = GetComponentsInChildren<MultiLangText>();
			for (int i = 0; i < multis.Length; i++)
			{
				// GetComponentsInChildren also returns this object's own MultiLangText, which is
				// the title, so the first match on any other transform becomes the subtitle.
				if (!multis[i].transform.Equals(this.transform))
				{
					_multilangSub = multis[i];
					break;
				}
			}
		}


		public void SetTitle(string titleKey, string subtitleKey)
		{
			if (!_initialized)
				Init();
			_multilang.SetTexts(titleKey);
			_multilangSub.SetTexts(subtitleKey);
		}

	}// class            
}
