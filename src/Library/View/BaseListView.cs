using System.Collections.Generic;
using UnityEngine;

namespace Mafia.Library.View
{
    /// <summary>
    /// Keeps one item object per position under this object, cloned from the template of the
    /// item's view type. Items are reused while their type stays the same.
    /// </summary>
    public abstract class BaseListView : MonoBehaviour
    {
        private readonly List<GameObject> _items = new List<GameObject>();
        private readonly List<int> _itemTypes = new List<int>();

        protected abstract int GetItemsCount();

        protected abstract int GetViewTypeNumber(int position);

        protected abstract GameObject GetTemplate(int viewType);

        protected abstract void SetupView(int position, int viewType, GameObject itemObject);

        /// <summary>
        /// Brings the items in line with the adapter and sets each one up again. Items from the
        /// first one whose type changed on are cloned anew, so the children stay in list order.
        /// </summary>
        protected void UpdateItems()
        {
            var count = GetItemsCount();
            var kept = 0;
            while (kept < _items.Count && kept < count && _itemTypes[kept] == GetViewTypeNumber(kept))
                kept++;

            while (_items.Count > kept)
                RemoveItem(_items.Count - 1);

            for (var position = 0; position < count; position++)
            {
                var viewType = GetViewTypeNumber(position);
                if (position == _items.Count)
                {
                    var item = Instantiate(GetTemplate(viewType), transform);
                    item.SetActive(true);
                    _items.Add(item);
                    _itemTypes.Add(viewType);
                }

                SetupView(position, viewType, _items[position]);
            }
        }

        /// <summary>
        /// Sets up one item again; a changed type or a position past the items updates them all.
        /// </summary>
        protected void UpdateItem(int position)
        {
            if (position < 0 || position >= _items.Count || _itemTypes[position] != GetViewTypeNumber(position))
            {
                UpdateItems();
                return;
            }

            SetupView(position, _itemTypes[position], _items[position]);
        }

        private void RemoveItem(int position)
        {
            var item = _items[position];
            _items.RemoveAt(position);
            _itemTypes.RemoveAt(position);
            item.SetActive(false);
            Destroy(item);
        }
    }
}
