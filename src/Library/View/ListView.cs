/*
 * Fills BaseListView from an IListAdapter whose items all share one type and are cloned from
 * _itemPrefab. SetAdapter and OnItemsChanged both rebuild through UpdateItems, and the adapter
 * sets up each item.
 */
using UnityEngine;

namespace Mafia.Library.View
{
    /// <summary>
    /// A list of items cloned from one template, filled by an adapter.
    /// </summary>
    public class ListView : BaseListView
    {
        [SerializeField]
        private GameObject _itemPrefab;

        private IListAdapter _adapter;

        public void SetAdapter(IListAdapter adapter)
        {
            _adapter = adapter;
            UpdateItems();
        }

        public void OnItemsChanged()
        {
            UpdateItems();
        }

        protected override int GetItemsCount()
        {
            // With no adapter the count is zero, so UpdateItems removes every item and never
            // reaches SetupView with a null adapter.
            return _adapter == null ? 0 : _adapter.GetItemsCount();
        }

        protected override int GetViewTypeNumber(int position)
        {
            // The type is always 0, so BaseListView keeps the existing items and only clones or
            // destroys the difference in count.
            return 0;
        }

        protected override GameObject GetTemplate(int viewType)
        {
            return _itemPrefab;
        }

        protected override void SetupView(int position, int viewType, GameObject itemObject)
        {
            _adapter.SetupView(position, itemObject);
        }

        public interface IListAdapter
        {
            int GetItemsCount();

            void SetupView(int position, GameObject itemObject);
        }
    }
}
