/*
 * Fills BaseListView from an adapter that names each position's view type, and the type picks the
 * template in _itemPrefabs. SetAdapter rebuilds through UpdateItems, where a changed type at one
 * position re-clones that item and all later ones.
 */
using UnityEngine;

namespace Mafia.Library.View
{
    /// <summary>
    /// A list whose items are cloned from the template of their view type (an index into
    /// _itemPrefabs), filled by an adapter.
    /// </summary>
    public class TypedListView : BaseListView
    {
        [SerializeField]
        private GameObject[] _itemPrefabs;

        private IListAdapter _adapter;

        public void SetAdapter(IListAdapter adapter)
        {
            _adapter = adapter;
            UpdateItems();
        }

        protected override int GetItemsCount()
        {
            // With no adapter the count is zero, so no other override is called.
            return _adapter == null ? 0 : _adapter.GetItemsCount();
        }

        protected override int GetViewTypeNumber(int position)
        {
            return _adapter.GetViewTypeNumber(position);
        }

        protected override GameObject GetTemplate(int viewType)
        {
            // The type is the array index, so types 0 and 1 need two templates.
            return _itemPrefabs[viewType];
        }

        protected override void SetupView(int position, int viewType, GameObject itemObject)
        {
            _adapter.SetupView(position, viewType, itemObject);
        }

        public interface IListAdapter
        {
            int GetItemsCount();

            int GetViewTypeNumber(int position);

            void SetupView(int position, int type, GameObject itemObject);
        }
    }
}
