using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.View
{
    /// <summary>
    /// A scrollable typed list: items are cloned from the template of their view type (an index
    /// into _itemPrefabs) and reused while their type stays; one item can be set up again alone.
    /// </summary>
    public class OptimizedTypedListView : BaseListView
    {
        [SerializeField]
        private GameObject[] _itemPrefabs;

        private ScrollRect _scrollRect;

        public IListAdapter Adapter { get; private set; }

        /// <summary>
        /// The ScrollRect on this object; one is added if there is none.
        /// </summary>
        public ScrollRect ScrollRect
        {
            get
            {
                if (_scrollRect == null) _scrollRect = GetComponent<ScrollRect>();
                if (_scrollRect == null) _scrollRect = gameObject.AddComponent<ScrollRect>();
                return _scrollRect;
            }
        }

        public void SetAdapter(IListAdapter adapter)
        {
            Adapter = adapter;
            UpdateItems();
        }

        public void OnItemsChanged()
        {
            UpdateItems();
        }

        public void OnItemChanged(int position)
        {
            UpdateItem(position);
        }

        protected override int GetItemsCount()
        {
            return Adapter == null ? 0 : Adapter.GetItemsCount();
        }

        protected override int GetViewTypeNumber(int position)
        {
            return Adapter.GetViewTypeNumber(position);
        }

        protected override GameObject GetTemplate(int viewType)
        {
            return _itemPrefabs[viewType];
        }

        protected override void SetupView(int position, int viewType, GameObject itemObject)
        {
            Adapter.SetupView(position, viewType, itemObject);
        }

        public interface IListAdapter
        {
            int GetItemsCount();

            int GetViewTypeNumber(int position);

            void SetupView(int position, int type, GameObject itemObject);
        }
    }
}
