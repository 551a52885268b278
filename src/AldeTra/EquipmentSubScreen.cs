/*
 * The equipment store tab, using all of AddonStoreView, plus a help button that opens the popup
 * with the locale's equipment help text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class EquipmentSubScreen : AddonStoreView
    {
        public HelpPopup helpPopup;

        public void OnEquipHelpClicked(){
            Log.doLog("TODO: open equip help");
            helpPopup.Show(MultiLangText.Translate("equipment_help_button"));
            helpPopup.SetData(Core.locale.EquipmentHelp);
        }
    }
}
