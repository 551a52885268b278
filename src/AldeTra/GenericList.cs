using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    /// <summary>
    /// Data-driven list: each data item gets a row, a copy of the ListItem prefab placed under
    /// ListHolder, filled through ListItem.SetData with alternating stripe colors. Clicking a row
    /// selects it: its data becomes selectedItem and SelectedItemEvent is raised.
    /// </summary>
    public class GenericList : MonoBehaviour
    {
        public Transform ListItem;
        public Transform ListHolder;
        static readonly Color[] StripeColors = { new Color(1f, 1f, 1f, 1f), new Color(0.9f, 0.9f, 0.9f, 1f) };
        static readonly Color SelectedColor = new Color(1f, 0.85f, 0.4f, 1f);
        public Color TextHighlightColor = new Color(1f, 0.75f, 0f, 1f);

        [NonSerialized] public List<ListItem> items = new List<ListItem>();
        /// <summary>
        /// Data object of the selected row; null until a row is clicked and after the list is
        /// rebuilt.
        /// </summary>
        public object selectedItem;
        public Action<ListItem> SelectedItemEvent;
        /// <summary>
        /// Raised for each new row once its data is set.
        /// </summary>
        public Action<GenericList, ListItem> CreateListItemEvent;

        private ListItem _selected;

        private Transform Holder { get { return ListHolder ? ListHolder : transform; } }

        /// <summary>
        /// Replaces the current rows with one row per data item.
        /// </summary>
        public void CreateList(object[] data)
        {
            DestroyCurrentList();
            if (data == null) return;
            for (int i = 0; i < data.Length; i++) AddRow(data[i]);
        }

        /// <summary>
        /// Appends rows for the data items that no row shows yet.
        /// </summary>
        public void UpdateList(object[] data)
        {
            if (data == null) return;
            for (int i = 0; i < data.Length; i++)
            {
                if (!items.Exists(row => object.Equals(row.Data, data[i]))) AddRow(data[i]);
            }
        }

        private void AddRow(object data)
        {
            GameObject go = Instantiate(ListItem.gameObject, Holder, false);
            go.SetActive(true);
            ListItem row = go.GetComponent<ListItem>();
            row.SetData(data, StripeColors[items.Count % StripeColors.Length]);
            go.AddComponent<RowClick>().Link(this);
            items.Add(row);
            CreateListItemEvent.SafeInvoke(this, row);
        }

        public void DestroyCurrentList()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i]) Destroy(items[i].gameObject);
            }
            items.Clear();
            _selected = null;
            selectedItem = null;
        }

        public void Reset()
        {
            DestroyCurrentList();
        }

        private void Select(ListItem row)
        {
            if (_selected && _selected != row) _selected.SetUnselected();
            _selected = row;
            row.SetSelected(SelectedColor);
            selectedItem = row.Data;
            SelectedItemEvent.SafeInvoke(row);
        }

        /// <summary>
        /// Forwards a row's button clicks to its list. ListItem.OnDisable drops every click
        /// listener, so this one is added again each time the row is enabled.
        /// </summary>
        private class RowClick : MonoBehaviour
        {
            private GenericList _list;

            public void Link(GenericList list)
            {
                _list = list;
                OnEnable();
            }

            void OnEnable()
            {
                if (!_list) return;
                Button button = GetComponent<Button>();
                button.onClick.RemoveListener(OnClick);
                button.onClick.AddListener(OnClick);
            }

            void OnClick()
            {
                if (_list) _list.Select(GetComponent<ListItem>());
            }
        }
    }
}
