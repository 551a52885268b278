/*
 * Base for full screens that show with a shared top header and bottom menu, set a title from a
 * key, and close their own popup panels.
 */
using UnityEngine;

namespace AldeTra
{
    public class ScreenViewBase : PanelView
    {
        public string TitleKey;
        public ScreenTypes ScreenType;
        public GameObject topHeader; 
        public GameObject bottomMenu;
        public GameObject[] popupPanels;
        protected ScreenTitle title;
                  
        public virtual void SetTitle()
        {
            
            
            // Searched once, including inactive children, and cached. If the header has no
            // ScreenTitle this stays null and the title is skipped.
            if(title == null) title = topHeader.GetComponentInChildren<ScreenTitle>(true);
            if (title != null && TitleKey != null && TitleKey != string.Empty)
                title.SetTitle(TitleKey);
        }



        public ScreenTypes GetScreenType()
        {
            return ScreenType;
        }
        public override void Show()
        {
            base.Show();
            SetTitle();
            gameObject.SetActive(true);
            bottomMenu.SetActive(true);
            topHeader.SetActive(true);

            // Closes every non-null popup each time the screen shows; Hide leaves popups
            // untouched.
            if(popupPanels != null)
                for (int p = 0; p < popupPanels.Length; p++)
                {
                    var panel = popupPanels[p];
                    if(panel) panel.SetActive(false);
                }
        }

        public override void Hide()
        {
            base.Hide();
            gameObject.SetActive(false);
            bottomMenu.SetActive(false);
            topHeader.SetActive(false);
        }
    }
}
