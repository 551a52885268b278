/*
 * The extras store tab, using all of AddonStoreView, plus a help button that opens the popup with
 * the locale's addon help text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class ExtrasSubScreen : AddonStoreView
    {
        public HelpPopup helpPopup;

        public void OnExtrasHelpClicked(){
            Log.doLog("TODO: open extras help");
            helpPopup.Show(MultiLangText.Translate("extras_help_button"));
            helpPopup.SetData(Core.locale.AddonsHelp);
        }
    }
}
