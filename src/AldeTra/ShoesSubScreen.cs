/*
 * The shoes store tab, using all of AddonStoreView, plus a help button that opens the popup with
 * the locale's shoe help text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class ShoesSubScreen : AddonStoreView
    {
        public HelpPopup helpPopup;

        public void OnShoesHelpClicked(){
            Log.doLog("TODO: open shoes help");
            helpPopup.Show(MultiLangText.Translate("shoes_help_button"));
            helpPopup.SetData(Core.locale.ShoesHelp);
        }
    }
}
