/*
 * Fills the Dropdown on the same object with country names from Core.main.gameData and keeps a
 * parallel list of country ids, so dropdown index i matches _countryIdList[i]. Start loads the
 * countries. SetCountry, CurrentId and CurrentName then convert between country ids, dropdown
 * indexes and names through that list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
	[RequireComponent(typeof(Dropdown))]
	public class ParticipantsSelector: MonoBehaviour
	{
		CountryData[] _countries;
		Dropdown _dropdown;

		List<int> _countryIdList;

		void Awake () {
			
		}

		void Start() {
			LoadCountries ();
		}

		public void LoadCountries() {

			// The country array is read once and kept for later calls.
			if (_countries == null) {
				_countries = Core.main.gameData.country;
			}

			if (!_dropdown) {
				_dropdown = GetComponent<Dropdown> ();
			}

			List<string> countryNames =  new List<string>();

			_countryIdList = new List<int> ();

			for( int i =0; i < _countries.Length; ++i ) {
				countryNames.Add(_countries[i].name);
				_countryIdList.Add (_countries [i].id);
			}

			_dropdown.AddOptions (countryNames);


		}

		public void SetCountry (int idCountry) {

			// An id not in the list makes IndexOf return -1, and that -1 is written to the
			// dropdown value.
			int valueId = _countryIdList.IndexOf ( idCountry );
			_dropdown.value = valueId;

		}

		public string CurrentName {get {
				return _dropdown.options [_dropdown.value].text;
			}
		}

		public int Value {
			get { return _dropdown.value; }
		}

		public int CurrentId {
			get { 
				// With ids [3, 7, 9] and dropdown value 1, this returns 7.
				return _countryIdList [_dropdown.value];
			}
		}
	}
}
