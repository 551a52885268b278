/*
 * Fills the Dropdown with the names from Core.main.gameData.country and keeps a parallel list of
 * country ids, so a dropdown index and a country id can be mapped both ways. LoadCountries must
 * run before SetCountry or any of the getters. Start runs it only if nothing has loaded the list
 * yet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AldeTra;

namespace AldeTra
{
    [RequireComponent(typeof(Dropdown))]
    public class CountrySelector : MonoBehaviour
    {
        CountryData[] _countries;
        Dropdown _dropdown;
        /// <summary>
        /// Kept in the same order as the dropdown options, so the option at index i belongs to the
        /// country id at index i.
        /// </summary>
        List<int> _countryIdList;

        void Start()
        {
            if(_countryIdList == null)
                LoadCountries();
        }

        public void LoadCountries()
        {
            if(_countries == null)
                _countries = Core.main.gameData.country;
            if(!_dropdown)
                _dropdown = GetComponent<Dropdown>();

            List<string> options = new List<string>();
            // Rebuilt on each call, so calling LoadCountries again replaces both the ids and the
            // options instead of appending to them.
            _countryIdList = new List<int>();
            for(int i = 0; i < _countries.Length; i++)
            {
                options.Add(_countries[i].name);
                _countryIdList.Add(_countries[i].id);
            }

            _dropdown.ClearOptions();
            _dropdown.AddOptions(options);
        }

        public void SetCountry(int idCountry)
        {
            // An id missing from the list makes IndexOf return -1, and that value goes straight
            // into the dropdown.
            int index = _countryIdList.IndexOf(idCountry);
            _dropdown.value = index;
        }

        public string CurrentName
        {
            get { return _dropdown.options[_dropdown.value].text; }
        }

        public int Value
        {
            get { return _dropdown.value; }
        }

        public int CurrentId
        {
            get { return _countryIdList[_dropdown.value]; }
        }
    }
}
