/*
 * Localized screen title with an optional subtitle. Init runs once, on the first enable or the
 * first SetTitle, caches the MultiLangText and hides the subtitle. SetTitle applies the key, then
 * shows the subtitle with the given text or clears and hides it when the text is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using AldeTra.Interfaces;
using Aldetra;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace AldeTra
{
	[RequireComponent(typeof(Text), typeof(MultiLangText))]
	public class ScreenTitle: MonoBehaviour
	{	 
		public Text subTitle;
        protected MultiLangText _multilang;
		protected bool _initialized;


		void OnEnable()
		{
			if(!_initialized)
				Init();
		}

 		public virtual void Init()
        {
            _initialized = true;
			_multilang = GetComponent<MultiLangText>();
			if(subTitle)
				subTitle.gameObject.SetActive(false);
        }
			
		 
		public void SetTitle(string key, string subtext="")
		{
			if(!_initialized)
				Init();
			
			_multilang.key = key;
			_multilang.SetTexts();

			// subTitle is optional; without it only the title changes.
			if(!subTitle)
				return;

			if(!string.IsNullOrEmpty(subtext))
			{
				subTitle.gameObject.SetActive(true);
				subTitle.text = subtext;
			}
			else
			{
				subTitle.text = string.Empty;
				subTitle.gameObject.SetActive(false);
			}
		}

	}
}
