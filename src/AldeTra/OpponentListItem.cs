/*
 * Shows an opponent club row from a Moss user record and keeps the record's id in Id.
 */
using UnityEngine.UI;
using UnityEngine;

namespace AldeTra {
public class OpponentListItem : ListItem {

    public string Id;
    public Text Title, Division;
    public Image Flag;

    public override void SetData (object data, Color stripeColor){
		base.SetData(data, stripeColor);
		Moss<PQMossUserVO>.User vo = data as Moss<PQMossUserVO>.User;
		Id = vo.id;
		Title.text = vo.data.clubName;
		Division.text = "#" + vo.data.division;

		// The flag goes through the country record: the user's country code is looked up first,
		// then that country's id selects the flag.
		CountryData country = Core.main.gameData.GetCountryById(vo.data.countryCode);
		Flag.sprite = Core.main.gameData.GetFlagById(country.id);
		Flag.SetNativeSize();
	}
	
}
}
